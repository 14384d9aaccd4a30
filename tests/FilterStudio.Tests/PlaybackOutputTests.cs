/*
 * Checks the movie context handler's playback clock, its movie output to the sink writer, the
 * background sound contexts opened for playing and for export, and the image and audio validators,
 * all against small temporary files. Time values are in 100-nanosecond ticks, so a Duration of
 * 10000000 is one second. The export tests set MyStatus to MAKE_VIDEO first, which creates the
 * Writer and OutputAudio they inspect, and then call OutputFrame until it returns false. Two tests
 * attach the embedded FrameworkScene.xml, so FrameworkModelTests' static constructor is run before
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Control.PhotoMovie;
using Quarovan.WPFLib.Engine.PhotoMovie.File.Value;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLibCore;
using Xunit;

namespace FilterStudio.Tests
{
    public class PlaybackOutputTests
    {
        /// <summary>
        /// Sixteen bytes written as a whole file, which both validators accept as sound and which
        /// ImageValidator also accepts.
        /// </summary>
        private static readonly byte[] AsfHeader = { 0x30, 0x26, 0xB2, 0x75, 0x8E, 0x66, 0xCF, 0x11, 0xA6, 0xD9, 0x00, 0xAA, 0x00, 0x62, 0xCE, 0x6C };

        /// <summary>
        /// Path.GetTempFileName creates the file, and WriteAllBytes replaces its content; the files
        /// are not deleted afterwards.
        /// </summary>
        private static string TempFile(byte[] data)
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// Builds a 33-byte buffer: a fixed 16-byte header, then width at offset 16 and height at
        /// offset 20, each big-endian because BitConverter's little-endian bytes are reversed. For
        /// example, 1920 becomes 00 00 07 80. The remaining bytes stay zero.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            var data = new byte[33];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
            BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(data, 16);
            BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(data, 20);
            return data;
        }

        [Fact]
        public void PlayingAdvancesTheTimeAndEndsThePreviewAtTheDuration()
        {
            var handler = new ContextHandlerViewModel { Duration = 10000000 };
            var raised = new List<string>();
            int ends = 0;
            handler.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            handler.OnEndPreview += (sender, e) => ends++;

            // Before MyStatus is set to play, Advance leaves the time at zero.
            handler.Advance(4000000);
            Assert.Equal(0, handler.TriggerTime);

            // Assigning Play is read back as PLAY_NOW, so the setter maps the requested status to
            // a running one.
            handler.MyStatus = PlayStatus.Play;
            Assert.Equal(PlayStatus.PLAY_NOW, handler.MyStatus);
            handler.Advance(4000000);
            handler.Advance(4000000);
            Assert.Equal(8000000, handler.TriggerTime);
            Assert.Equal(0, ends);
            Assert.Contains("TriggerTimeChanged", raised);

            // 8000000 plus 4000000 would be 12000000, but the time is clamped to the 10000000
            // duration and OnEndPreview fires exactly once.
            handler.Advance(4000000);
            Assert.Equal(10000000, handler.TriggerTime);
            Assert.Equal(1, ends);

            // After the time is reset and DoStop is called, Advance no longer moves the clock.
            handler.TriggerTime = 0;
            handler.DoStop();
            handler.Advance(4000000);
            Assert.Equal(0, handler.TriggerTime);
        }

        [Fact]
        public void MovieOutputHandsTheSettingsAndEveryFrameToTheSinkWriter()
        {
            // 640 by 360 is the size the render callback must receive, and the duration fixes how
            // many frames are written.
            var handler = new ContextHandlerViewModel { CanvasWidth = 640, CanvasHeight = 360, Duration = 10000000 };
            handler.OutputFileName = "out.avi";
            handler.OutputMovieFormat = MovieFormat.AVI;
            handler.OutputFramerate = 3000;
            handler.OutputBitrate = 8388608;
            handler.OutputQualityRate = 0.75;
            handler.OutputAudioSamples = 48000;
            handler.OutputAudioBitrate = 12000;
            // The extended parameter reaches the writer as the raw long 10000000.
            handler.ExtendValue["AVIDURATION"] = new EncodeExtendParamValue(handler.Duration);
            var times = new List<long>();
            // Each call records the clock at render time and hands write an unmanaged 640 by 360
            // by 4 byte buffer with a stride of 2560 bytes.
            handler.RenderFrame = (width, height, write) =>
            {
                Assert.Equal(640, width);
                Assert.Equal(360, height);
                times.Add(handler.TriggerTime);
                var pixels = Marshal.AllocHGlobal(width * height * 4);
                write(pixels, width * 4);
                Marshal.FreeHGlobal(pixels);
            };
            int ends = 0;
            handler.OnEndOutput += (sender, e) => ends++;

            handler.MyStatus = PlayStatus.MAKE_VIDEO;
            var writer = handler.Writer;
            Assert.Equal("out.avi", writer.OutputFile);
            // An AVI output is passed on as the M-JPEG configuration.
            Assert.Equal(MovieFormat.CONF_AVI_M_JPEG, writer.Format);
            Assert.Equal(640, writer.Width);
            Assert.Equal(360, writer.Height);
            // A framerate of 3000 is paired with a denominator of 100, that is 30 fps, for both
            // input and output.
            Assert.Equal(new uint[] { 3000, 100, 3000, 100 }, new[] { writer.InputFramerate, writer.InputDenominator, writer.OutputFramerate, writer.OutputDenominator });
            Assert.Equal(8388608u, writer.Bitrate);
            Assert.Equal(0.75, writer.QualityRate);
            Assert.Equal(48000u, writer.AudioSamplesPerSec);
            Assert.Equal(12000u, writer.AudioBitrate);
            Assert.Equal(10000000L, writer.ExtendParams["AVIDURATION"]);

            while (handler.OutputFrame())
            {
            }

            // 30 fps for one second: frames at n/30 s, the last one ending at the duration.
            Assert.Equal(30, writer.VideoFrameCount);
            Assert.Equal(0, times.First());
            // Frame 29 starts at 29 × 10000000 / 30 = 9666666.67 ticks, truncated to 9666666; the
            // 30th frame ends at 10000000.
            Assert.Equal(9666666, times.Last());
            Assert.Equal(10000000, writer.WrittenTime);
            Assert.True(writer.IsFinished);
            // Finishing the output returns the status to STOP and raises OnEndOutput once.
            Assert.Equal(PlayStatus.STOP, handler.MyStatus);
            Assert.Equal(1, ends);
        }

        [Fact]
        public void StoppingCancelsTheOutput()
        {
            // The output framerate 2997 is not a whole number of frames per second; only two
            // frames are rendered here, so the frame timing is not checked.
            var handler = new ContextHandlerViewModel { CanvasWidth = 8, CanvasHeight = 2, Duration = 10000000, OutputFramerate = 2997 };
            // The render callback writes a null pointer; the writer is only counted here, never
            // read.
            handler.RenderFrame = (width, height, write) => write(IntPtr.Zero, width * 4);
            int ends = 0;
            handler.OnEndOutput += (sender, e) => ends++;

            handler.MyStatus = PlayStatus.MAKE_VIDEO;
            handler.OutputFrame();
            handler.OutputFrame();
            handler.DoStop();

            // After DoStop, OutputFrame reports no more work. The two frames already written stay
            // counted, the writer is left unfinished and OnEndOutput is not raised.
            Assert.False(handler.OutputFrame());
            Assert.Equal(2, handler.Writer.VideoFrameCount);
            Assert.False(handler.Writer.IsFinished);
            Assert.Equal(0, ends);
        }

        [Fact]
        public void TheBackgroundSoundIsOpenedInCoreWithItsRangeOnPlayAndOnExport()
        {
            // the framework's Audio: the application's AudioExt (with EndPosition) needs WPF's IValueConverter
            RuntimeHelpers.RunClassConstructor(typeof(FrameworkModelTests).TypeHandle);
            // OutputFramerate 3000 is 30 fps, as in the full export test.
            var handler = new ContextHandlerViewModel { CanvasWidth = 8, CanvasHeight = 2, Duration = 10000000, OutputFramerate = 3000 };
            handler.AttachResource("FilterStudio.Tests.Data.FrameworkScene.xml");
            var bgm = handler.AudioElements.Single();
            // With an empty Source, Initialize opens no audio context.
            bgm.SetPropValue("Source", "");
            var player = new AudioControler();
            player.Initialize(handler);
            Assert.Empty(player.Contexts);

            bgm.SetPropValue("Source", "bgm.mp3");
            bgm.SetPropValue("BeginPosition", 20000000L);
            bgm.SetPropValue("SourceDuration", 50000000L);
            // as SoundSettingWindow opens it for playing
            player.Initialize(handler);
            var context = player.Contexts.Single();
            // The end position is the source duration of 50000000; the 10000000 fade-in is the
            // value the shown code expects from the scene data, not one that is set here.
            Assert.Equal(new object[] { "bgm.mp3", 20000000L, 50000000L, 10000000L, 0L },
                new object[] { context.FileName, context.BeginPosition, context.EndPosition, context.FadeInDuration, context.FadeOutDuration });
            // 50000000 − 20000000 = 30000000 ticks played.
            Assert.Equal(30000000, context.GetDuration());

            handler.MyStatus = PlayStatus.MAKE_VIDEO;
            context = handler.OutputAudio.Contexts.Single();
            Assert.Equal("bgm.mp3", context.FileName);
            Assert.Equal(30000000, context.GetDuration());
            // During export the audio context's callback belongs to the same Writer that receives
            // the frames.
            Assert.Same(handler.Writer, context.AnimateCallBack.Target);
        }

        [Fact]
        public void ValidatorsRefuseWhatCoreCannotOpen()
        {
            var picture = TempFile(Png(1920, 1080));
            var sound = TempFile(AsfHeader);
            var text = TempFile(new byte[] { (byte)'t', (byte)'e', (byte)'x', (byte)'t' });
            // A random directory name makes sure the path does not exist.
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "none.png");

            Assert.True(ImageValidator.IsValid(picture));
            Assert.True(ImageValidator.IsValid(sound));
            Assert.False(ImageValidator.IsValid(text));
            // A missing file or an empty path throws CommonException instead of returning false.
            Assert.ThrowsAny<CommonException>(() => ImageValidator.IsValid(missing));
            Assert.ThrowsAny<CommonException>(() => ImageValidator.IsValid(""));

            Assert.True(AudioValidator.IsValid(sound));
            Assert.False(AudioValidator.IsValid(picture));
            Assert.ThrowsAny<CommonException>(() => AudioValidator.IsValid(missing));

            var audio = new PencilViewModelBase();
            audio.Attach(new Audio());
            // A marker value that shows whether validation rewrites SourceDuration.
            audio.SetPropValue("SourceDuration", 5L);
            var validator = new AudioValidator();
            validator.Initialize(audio);
            audio.SetPropValue("Source", picture);
            // Rejecting the picture leaves SourceDuration at 5.
            Assert.False(validator.IsValid());
            Assert.Equal(5L, audio.GetPropValue("SourceDuration"));
            audio.SetPropValue("Source", sound);
            Assert.True(validator.IsValid());
            // Accepting the sound resets SourceDuration to 0.
            Assert.Equal(0L, audio.GetPropValue("SourceDuration"));
            audio.SetPropValue("Source", missing);
            Assert.ThrowsAny<CommonException>(() => validator.IsValid());
        }

        [Fact]
        public void ChoosingASourceReadsItsSizeThroughCore()
        {
            RuntimeHelpers.RunClassConstructor(typeof(FrameworkModelTests).TypeHandle);
            var handler = new ContextHandlerViewModel();
            handler.AttachResource("FilterStudio.Tests.Data.FrameworkScene.xml");
            // Image01 is the image element in the embedded scene.
            var image = (PencilViewModelBase)handler.GetViewModel("Image01");
            var raised = new List<string>();
            image.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // Setting the source reads the PNG's width and height as doubles and raises a change
            // for SourceDuration too.
            image.SetPropValue("Source", TempFile(Png(1920, 1080)));
            Assert.Equal(1920.0, image.GetPropValue("SourceWidth"));
            Assert.Equal(1080.0, image.GetPropValue("SourceHeight"));
            Assert.Contains("SourceDuration", raised);

            image.SetPropValue("Source", "");
            // An empty source resets the width to zero.
            Assert.Equal(0.0, image.GetPropValue("SourceWidth"));
        }
    }
}
