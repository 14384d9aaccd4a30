namespace Quarovan.WPFLibCore {
    /// <summary>
    /// Output movie format. The container names are aliases of the encoder configurations:
    /// MP4, MOV and M4V are all H.264 containers.
    /// </summary>
    public enum MovieFormat {
        CONF_WMF_WMV,
        CONF_MPEG4_H264,
        CONF_AVI_M_JPEG,

        WMV = CONF_WMF_WMV,
        MP4 = CONF_MPEG4_H264,
        MOV = CONF_MPEG4_H264,
        M4V = CONF_MPEG4_H264,
        AVI = CONF_AVI_M_JPEG,
    }

    /// <summary>
    /// Rotation applied to each image handed to the sink writer.
    /// </summary>
    public enum SinkRollImage {
        Roll0,
    }

    /// <summary>
    /// Kind of an extended sink parameter (see CSinkExtendParamInfo).
    /// </summary>
    public enum SinkExtendParamType {
    }
}
