/*
 * Supplies helpers for the view models: an interpolator that blends DesignColor values in two
 * linear segments through a center color, a converter between names and the EasingParamater enum,
 * and a small XML loader. DataStorage copies an element's attributes into a Hashtable and builds
 * child storages by type, and StateTipStorate and EffectTipStorage extend it with nested lists.
 * EffectTipStorage reads its attributes, then its Effects and States lists, and only then rewrites
 * them, so the rewrite sees fully loaded data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Common.PhotoMovie;
using System.Windows.Data;
using System.Windows;
using FilterStudio.Models;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Windows.Controls;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Blends two colors through a center color: pos 0 gives min, 0.5 gives center and 1 gives max.
    /// </summary>
    public class DesignColorInterpolation : IInterpolation
    {
        /// <summary>
        /// The three strings are parsed with ColorParameterConverter under the invariant culture,
        /// so the result does not depend on the current culture.
        /// </summary>
        public object GetValueString(double pos, string min, string max, string center)
        {
            if (min == null) throw new PhotoMovieException(BasicErrorCode.ParameterIsNull, "min", GetType());
            if (max == null) throw new PhotoMovieException(BasicErrorCode.ParameterIsNull, "max", GetType());
            if (center == null) throw new PhotoMovieException(BasicErrorCode.ParameterIsNull, "center", GetType());

            var converter = new ColorParameterConverter();

            DesignColor minval = (DesignColor)converter.Convert(min, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture);
            DesignColor maxval = (DesignColor)converter.Convert(max, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture);
            DesignColor centerval = (DesignColor)converter.Convert(center, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture);

            return Interpolation(pos, minval, maxval, centerval);
        }

        public object GetValue(double pos, object min, object max, object center)
        {
            if (min == null) throw new PhotoMovieException(BasicErrorCode.ParameterIsNull, "min", GetType());
            if (max == null) throw new PhotoMovieException(BasicErrorCode.ParameterIsNull, "max", GetType());
            if (center == null) throw new PhotoMovieException(BasicErrorCode.ParameterIsNull, "center", GetType());

            if (!(min is DesignColor) || !(max is DesignColor))
            {
                throw new PhotoMovieException(BasicErrorCode.WrongNumOfArguments, "min:" + min.GetType().FullName + "/max:" + max.GetType().FullName, GetType());
            }

            DesignColor minval = (DesignColor)min;
            DesignColor maxval = (DesignColor)max;
            DesignColor centerval = (DesignColor)center;

            return Interpolation(pos, minval, maxval, centerval);
        }

        private object Interpolation(double pos, DesignColor minval, DesignColor maxval, DesignColor centerval)
        {
            DesignColor newValue = new DesignColor();
            // Each channel is blended on its own. With min.Red 0, center.Red 100 and max.Red 200,
            // pos 0.25 gives 0 + 100*0.25*2 = 50, pos 0.5 falls into the second branch and gives
            // exactly 100, and pos 0.75 gives 100 + 100*0.25*2 = 150.
            if (pos < 0.5)
            {
                newValue.Red = minval.Red + (centerval.Red - minval.Red) * pos * 2.0;
                newValue.Green = minval.Green + (centerval.Green - minval.Green) * pos * 2.0;
                newValue.Blue = minval.Blue + (centerval.Blue - minval.Blue) * pos * 2.0;
                newValue.Alpha = minval.Alpha + (centerval.Alpha - minval.Alpha) * pos * 2.0;
            }
            else
            {
                newValue.Red = centerval.Red + (maxval.Red - centerval.Red) * (pos - 0.5) * 2.0;
                newValue.Green = centerval.Green + (maxval.Green - centerval.Green) * (pos - 0.5) * 2.0;
                newValue.Blue = centerval.Blue + (maxval.Blue - centerval.Blue) * (pos - 0.5) * 2.0;
                newValue.Alpha = centerval.Alpha + (maxval.Alpha - centerval.Alpha) * (pos - 0.5) * 2.0;
            }

            return newValue;
        }
    }

    public class EasingParamaterConverter : IValueConverter
    {
        private static readonly EasingParamater Default = EasingParamater.なし;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack turns the enum into its name; any other value yields the name of the
            // default.
            if (!(value is EasingParamater)) return Default.ToString();
            return ((EasingParamater)value).ToString();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert parses an enum name; a non-string value yields the default, while a name
            // that matches no member makes Enum.Parse throw.
            string str = value as string;
            if (str == null) return Default;
            return Enum.Parse(typeof(EasingParamater), str);
        }
    }

    /// <summary>
    /// Holds one XML element's local name and its attributes, with helpers that subclasses use to
    /// load child elements as further storages.
    /// </summary>
    public class DataStorage
    {
        public DataStorage()
        {
            Attributes = new Hashtable();
        }

        public virtual void Import(IXPathNavigable elm)
        {
            GetAttribute(elm);
        }

        protected void GetAttribute(IXPathNavigable elm)
        {
            var nav = elm.CreateNavigator();
            // An element with no attributes leaves the table empty; otherwise each value is stored
            // as a string under the attribute's local name.
            if (!nav.MoveToFirstAttribute()) return;
            do
            {
                Attributes.Add(nav.LocalName, nav.Value);
            } while (nav.MoveToNextAttribute());
        }

        /// <summary>
        /// Finds the children named listtag and turns each of their children into a storage of
        /// storagetype; the listtag elements add nothing themselves. For example,
        /// &lt;Effects&gt;&lt;A/&gt;&lt;B/&gt;&lt;/Effects&gt; yields two storages with ElementName
        /// A and B.
        /// </summary>
        protected IList<DataStorage> GetElements(IXPathNavigable elm, string listtag, Type storagetype)
        {
            List<DataStorage> result = new List<DataStorage>();

            var nav = elm.CreateNavigator();
            if (!nav.MoveToFirstChild()) return result;
            do
            {
                if (nav.LocalName == listtag)
                {
                    // A separate navigator walks the inner children so the outer one keeps its
                    // place among the siblings.
                    var subnav = nav.CreateNavigator();
                    if (subnav.MoveToFirstChild())
                    {
                        do
                        {
                            // The instance is created by type name; a result that is not a
                            // DataStorage is skipped.
                            DataStorage storage = AssemblyHandler.CreateInstance(storagetype.FullName) as DataStorage;
                            if (storage != null)
                            {
                                storage.ElementName = subnav.LocalName;
                                storage.Import(subnav);
                                result.Add(storage);
                            }
                        } while (subnav.MoveToNext());
                    }
                }
            } while (nav.MoveToNext());

            return result;
        }

        /// <summary>
        /// Like the other overload but one level shallower: each direct child of elm becomes a
        /// storage.
        /// </summary>
        protected IList<DataStorage> GetElements(IXPathNavigable elm, Type storagetype)
        {
            List<DataStorage> result = new List<DataStorage>();

            var nav = elm.CreateNavigator();
            if (!nav.MoveToFirstChild()) return result;
            do
            {
                DataStorage storage = AssemblyHandler.CreateInstance(storagetype.FullName) as DataStorage;
                if (storage != null)
                {
                    storage.ElementName = nav.LocalName;
                    storage.Import(nav);
                    result.Add(storage);
                }
            } while (nav.MoveToNext());

            return result;
        }

        public string ElementName { get; private set; }

        public string Name
        {
            // Null when the element had no Name attribute, because a Hashtable returns null for a
            // missing key.
            get { return Attributes["Name"] as string; }
        }

        public Hashtable Attributes { get; private set; }
    }

    public class StateTipStorate : DataStorage
    {
        public StateTipStorate()
        {
        }

        /// <summary>
        /// The state's own attributes are read first, then each direct child becomes a plain
        /// DataStorage in Values.
        /// </summary>
        public override void Import(IXPathNavigable elm)
        {
            base.Import(elm);
            Values = GetElements(elm, typeof(DataStorage));
        }

        public IList<DataStorage> Values { get; private set; }
    }

    /// <summary>
    /// XMLEffectTipメンバ
    /// </summary>
    public class EffectTipStorage : DataStorage
    {
        public EffectTipStorage()
        {
        }

        /// <summary>
        /// Acts only on an effect named Basic.BlurEffect, which it rewrites in place as
        /// Basic.TriBlurEffect; any other effect is left as loaded.
        /// </summary>
        private void ReformElements()
        {
            // 旧バージョンのBlurエフェクトから、TriBlurに変更
            if (Name == "Basic.BlurEffect")
            {
                Attributes["Name"] = "Basic.TriBlurEffect";
                DataStorage st;
                string blur;
                StateTipStorate st2;
                foreach (var storage in Effects)
                {
                    st = storage as DataStorage;
                    // Factor is copied into both Factor1 and Factor2, the old Scale moves to
                    // Scale2, and Scale1 and both blend levels are set to 0.0. These keys must not
                    // already exist on the element, since Hashtable.Add rejects duplicates.
                    if (st.Name == "BlurEffect")
                    {
                        st.Attributes["Name"] = "TriBlurEffect";
                        blur = (string)st.Attributes["Factor"];
                        st.Attributes.Add("Factor1", blur);
                        st.Attributes.Add("Factor2", blur);
                        blur = (string)st.Attributes["Scale"];
                        st.Attributes.Add("Scale1", "0.0");
                        st.Attributes.Add("Scale2", blur);
                        st.Attributes.Add("BlendLevel1", "0.0");
                        st.Attributes.Add("BlendLevel2", "0.0");
                    }
                }
                foreach (var storage in States)
                {
                    st = storage as DataStorage;
                    // Only states that are StateTipStorate carry Values to rewrite.
                    st2 = st as StateTipStorate;
                    if (st2 != null)
                    {
                        // Every state value is pointed at TriBlurEffect whatever its previous
                        // Effect was. Targets Factor and Scale become Factor2 and Scale2, where
                        // the old values were copied, and values with no Target keep only the new
                        // Effect.
                        foreach (var ste in st2.Values)
                        {
                            ste.Attributes["Effect"] = "TriBlurEffect";
                            var t = ste.Attributes["Target"] as string;
                            if (string.IsNullOrEmpty(t)) continue;
                            if (t == "Factor") ste.Attributes["Target"] = "Factor2";
                            else if (t == "Scale") ste.Attributes["Target"] = "Scale2";
                        }
                    }
                }
            }
        }

        public override void Import(IXPathNavigable elm)
        {
            base.Import(elm);
            Effects = GetElements(elm, "Effects", typeof(DataStorage));
            // States are built as StateTipStorate so each state's children are loaded into its
            // Values list.
            States = GetElements(elm, "States", typeof(StateTipStorate));
            ReformElements();
        }

        public IList<DataStorage> Effects { get; private set; }
        public IList<DataStorage> States { get; private set; }
    }
}
