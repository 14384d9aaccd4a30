/*
 * Typed wrappers over the string-keyed property store of PencilViewModelBase: each property reads
 * through GetPropValue with a cast and writes through SetPropValue under the same key. A scene's
 * Duration is a long, while an animation's Duration is an AnimationTimeParameter, though both use
 * the key "Duration".
 */
using System.Collections;
using System.Collections.ObjectModel;
using Quarovan.WPFLib.Engine.PhotoMovie.File.Value;

namespace Quarovan.WPFLib.ViewModels.PhotoMovie
{
    public class SceneViewModel : PencilViewModelBase
    {
        public long Duration
        {
            // Unboxing throws InvalidCastException if the stored value is not a long, and
            // NullReferenceException if it is null.
            get { return (long)GetPropValue("Duration"); }
            set { SetPropValue("Duration", value); }
        }

        /// <summary>
        /// シーン内のビューモデル（キーは名前のパス "Canvas.Image01"）
        /// </summary>
        public IDictionary VariableHash
        {
            get
            {
                // Each read builds a new Hashtable, so edits to the returned dictionary never
                // reach the scene.
                var hash = new Hashtable();
                CollectViewModels(null, hash);
                return hash;
            }
        }
    }

    public class ImageViewModel : PencilViewModelBase
    {
        /// <summary>
        /// かけるエフェクト。変更するとPropertyChanged("Effects")が起きる
        /// </summary>
        public ObservableCollection<PencilViewModelBase> Effects
        {
            get { return GetList("Effects"); }
        }
    }

    public class AnimationViewModelBase : PencilViewModelBase
    {
        public AnimationTimeParameter Duration
        {
            // A null stored value passes through as null, because the cast is to a reference type.
            get { return (AnimationTimeParameter)GetPropValue("Duration"); }
            set { SetPropValue("Duration", value); }
        }
    }
}
