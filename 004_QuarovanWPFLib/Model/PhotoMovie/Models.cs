/*
 * Declares the concrete element types of a scene and the defaults their attributes start with.
 * Each constructor runs after its base's, so a SceneImageVariable holds ObjectName, Effects and
 * Source before its own attributes. Types that override TargetViewModel fall back to a fixed view
 * model name unless the XML supplies one. ImageVariable and SceneImageVariable inherit
 * ImageViewModel, while ContextHandler and Audio keep PencilViewModelBase.
 */
using System.Windows;
using Quarovan.WPFLib.Engine.PhotoMovie.File.Value;

namespace Quarovan.WPFLib.Model.PhotoMovie
{
    // The framework's own models: each declares the attributes whose type the XML text can't tell
    // (time values in 100 ns ticks are long) and names its view model.

    /// <summary>
    /// シーンリソースのルート
    /// </summary>
    public class ContextHandler : BasicModelElement
    {
    }

    public class Scene : BasicModelElement
    {
        public Scene()
        {
            // Declared as long so the XML text is parsed as a long rather than inferred.
            CreateObjectAttribute("Duration", null, typeof(long), 0L);
        }

        public override string TargetViewModel
        {
            get { return ViewModelOverride ?? "SceneViewModel"; }
        }
    }

    /// <summary>
    /// エフェクトをかける画像
    /// </summary>
    public class Image : BasicModelElement
    {
        public Image()
        {
            // Called only to create the list. Every Image therefore has an Effects list even when
            // the XML has none, and ToXml writes an empty Effects element for it.
            GetListAttribute("Effects");
        }

        public override string TargetViewModel
        {
            get { return ViewModelOverride ?? "ImageViewModel"; }
        }
    }

    public class ImageVariable : Image
    {
        public ImageVariable()
        {
            CreateObjectAttribute("Source", null, typeof(string), string.Empty);
        }
    }

    public class SceneImageVariable : ImageVariable
    {
        public SceneImageVariable()
        {
            CreateObjectAttribute("BeginPosition", null, typeof(long), 0L);
            CreateObjectAttribute("SourceDuration", null, typeof(long), 0L);
            CreateObjectAttribute("SourceFramerate", null, typeof(double), 0.0);
            CreateObjectAttribute("SourceWidth", null, typeof(double), 0.0);
            CreateObjectAttribute("SourceHeight", null, typeof(double), 0.0);
            CreateObjectAttribute("Pitch", null, typeof(double), 1.0);
            CreateObjectAttribute("BaseImageTranslate", null, typeof(Point), new Point(0, 0));
            CreateObjectAttribute("BaseImageScale", null, typeof(double), 1.0);
            CreateObjectAttribute("BaseImageRotate", null, typeof(double), 0.0);
            GetListAttribute("Animations");
        }
    }

    public class Effect : BasicModelElement
    {
        public Effect()
        {
            // Defaults to true, so an effect is active unless the XML sets Active.
            CreateObjectAttribute("Active", null, typeof(bool), true);
        }

        public override string TargetViewModel
        {
            get { return ViewModelOverride ?? "EffectViewModelBase"; }
        }
    }

    public class ToneCurveEffect : Effect
    {
    }

    public class Animation : BasicModelElement
    {
        public Animation()
        {
            // Unlike in Scene and Audio, Duration here is an AnimationTimeParameter rather than a
            // long.
            CreateObjectAttribute("Duration", null, typeof(AnimationTimeParameter), new AnimationTimeParameter(0));
        }

        public override string TargetViewModel
        {
            get { return ViewModelOverride ?? "AnimationViewModelBase"; }
        }
    }

    /// <summary>
    /// Not an Image, so it has no Effects list. ContextHandlerViewModel.AttachResource gathers the
    /// view models of these elements into AudioElements.
    /// </summary>
    public class Audio : BasicModelElement
    {
        public Audio()
        {
            CreateObjectAttribute("Source", null, typeof(string), string.Empty);
            CreateObjectAttribute("Duration", null, typeof(long), 0L);
            CreateObjectAttribute("BeginPosition", null, typeof(long), 0L);
            CreateObjectAttribute("SourceDuration", null, typeof(long), 0L);
            GetListAttribute("Animations");
        }
    }
}
