/*
 * Converts colours between DesignColor and System.Drawing.Color or WPF's
 * System.Windows.Media.Color. The work goes through DesignColor's byte getters and setters, so
 * channels are clamped to 0–255 in one direction and scaled to 0–1 in the other. Each call builds
 * a new value and keeps no state.
 */
namespace Quarovan.WPFLib.Common
{
    /*****************************************************************
     * <Summary>
     * デザインコンバーター
     * </Summary>
     *****************************************************************/
    public static class DesignConverter
    {
        /*****************************************************************
         * <Function>
         * <Summary>
         * デザインカラーをクロスプラットフォームカラーにコンバートする
         * </Summary>
         * <param name="col">変換元カラー</param>
         * <returns>変換後カラー</returns>
         * </Function>
         *****************************************************************/
        public static System.Drawing.Color ColorConvert(DesignColor col)
        {
            // Only this overload needs a null check, because both Color types are structs.
            if (col == null)
                throw new BasicException(BasicErrorCode.NullReference, "ColorConvert()/col", typeof(DesignConverter));

            // FromArgb takes alpha, red, green, blue in that order. The channels arrive already
            // clamped, so a DesignColor channel of 1.4 becomes 255 instead of making FromArgb
            // throw.
            System.Drawing.Color retcol = System.Drawing.Color.FromArgb(col.GetAByteAlign(), col.GetRByteAlign(), col.GetGByteAlign(), col.GetBByteAlign());
            return retcol;
        }
        /*****************************************************************
         * <Function>
         * <Summary>
         * Drawing.Colorから独自カラーへのコンバート
         * </Summary>
         * <param name="col">変換元カラー</param>
         * <returns>変換後カラー</returns>
         * </Function>
         *****************************************************************/
        public static DesignColor ColorConvert(System.Drawing.Color col)
        {
            // Each channel becomes byte / 255.0, so converting back with the other overload
            // returns the same bytes.
            DesignColor dcol = new DesignColor();
            dcol.SetAByteAlign(col.A);
            dcol.SetRByteAlign(col.R);
            dcol.SetGByteAlign(col.G);
            dcol.SetBByteAlign(col.B);
            return dcol;
        }
        /*****************************************************************
         * <Function>
         * <Summary>
         * Mediaから独自カラーへのコンバート
         * </Summary>
         * <param name="col">変換元カラー</param>
         * <returns>変換後カラー</returns>
         * </Function>
         *****************************************************************/
        public static DesignColor ColorConvert(System.Windows.Media.Color col)
        {
            // Reads only the byte channels A, R, G and B of the WPF colour, then scales them the
            // same way as the System.Drawing overload.
            DesignColor dcol = new DesignColor();
            dcol.SetAByteAlign(col.A);
            dcol.SetRByteAlign(col.R);
            dcol.SetGByteAlign(col.G);
            dcol.SetBByteAlign(col.B);
            return dcol;
        }
    }
}
