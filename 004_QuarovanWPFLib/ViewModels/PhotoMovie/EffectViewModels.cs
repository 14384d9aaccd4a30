/*
 * Gives effect view models typed properties over their model's named attributes. Each getter casts
 * GetPropValue, and each setter calls SetPropValue, which raises PropertyChanged with the same
 * name.
 */
using System.Windows;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLib.ViewModels.PhotoMovie
{
    /// <summary>
    /// エフェクトのビューモデル（パラメータはモデルの属性）
    /// </summary>
    public class EffectViewModelBase : PencilViewModelBase
    {
        public bool Active
        {
            // An Effect model declares Active as true by default. Without that attribute,
            // GetPropValue returns null and the unboxing cast throws.
            get { return (bool)GetPropValue("Active"); }
            set { SetPropValue("Active", value); }
        }
    }

    public class VignetteEffectViewModel : EffectViewModelBase
    {
        public Point CenterPosition
        {
            get { return (Point)GetPropValue("CenterPosition"); }
            // For a model without this attribute, the getter's cast fails on null and the setter
            // does nothing. Attributes no constructor declares exist only once the XML sets them.
            set { SetPropValue("CenterPosition", value); }
        }

        public DesignColor ShadowColor
        {
            get { return (DesignColor)GetPropValue("ShadowColor"); }
            set { SetPropValue("ShadowColor", value); }
        }
    }

    public class ColorPickerEffectViewModel : EffectViewModelBase
    {
        public DesignColor PickColor
        {
            get { return (DesignColor)GetPropValue("PickColor"); }
            set { SetPropValue("PickColor", value); }
        }

        public DesignColor SubPickColor1
        {
            get { return (DesignColor)GetPropValue("SubPickColor1"); }
            set { SetPropValue("SubPickColor1", value); }
        }

        public DesignColor SubPickColor2
        {
            get { return (DesignColor)GetPropValue("SubPickColor2"); }
            set { SetPropValue("SubPickColor2", value); }
        }
    }

    public class MonoOverlayEffectViewModel : EffectViewModelBase
    {
        public DesignColor FilterColor
        {
            get { return (DesignColor)GetPropValue("FilterColor"); }
            set { SetPropValue("FilterColor", value); }
        }
    }

    public class PrintEffectViewModel : EffectViewModelBase
    {
        public double[] Diff
        {
            // Returns the stored array itself, so changing its elements alters the model without
            // raising PropertyChanged. A model Clone gets its own copy through
            // ModelAttribute.CopyFrom.
            get { return (double[])GetPropValue("Diff"); }
            set { SetPropValue("Diff", value); }
        }
    }
}
