/*
 * Manages one effect tab: the effect view models it edits and a list of keyframes. Each keyframe
 * holds clones of all the effects plus a time stored as a fraction of the handler's Duration.
 * StateMarking snapshots the effects at the handler's TriggerTime. DeleteMark, the jump methods
 * and the property-change tracking find the keyframe at the current time by turning each fraction
 * back into ticks and comparing exactly. AttachActualData writes values blended from the keyframes
 * around the current time into the effects, touching only the properties EditHash reports as
 * varying. Keyframe Targets are matched to Effects by index, so both lists must keep the same
 * order and count.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Commands;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// エフェクトのタブ。プラグインから作ったエフェクトのビューモデルとキーフレーム（状態）を持つ
    /// </summary>
    /// <remarks>
    /// キーフレームは、その時刻のエフェクトの複製（EffectStateViewModel.Targets）。
    /// AttachActualDataが現在の時刻の値を前後のキーフレームから補間してエフェクトに設定する。
    /// 編集アニメーションが有効な間、キーフレームの時刻でエフェクトを変更するとそのキーフレームも変わる。
    /// </remarks>
    public class EffectTipViewModel : VMBase
    {
        /// <summary>
        /// Null for tabs built with an explicit header; Header, TargetEffect and HtmlHelp then fall
        /// back to the header or to empty strings.
        /// </summary>
        private readonly PluginViewModel _plugin;
        /// <summary>
        /// Starts on, so from the first edit, a change made while TriggerTime sits on a keyframe is
        /// copied into that keyframe.
        /// </summary>
        private bool _editanimation = true;
        // No field of a type that needs WPF to load (MainViewModel, Visibility), so the class loads without it
        private readonly ContextHandlerViewModel _handler;
        /// <summary>
        /// Holds the Visibility as its int value. 0 is Visibility.Visible, so the close button
        /// starts visible.
        /// </summary>
        private int _closebuttonvisibility;
        /// <summary>
        /// -1 means no keyframe is selected.
        /// </summary>
        private int _selectedkeyframeindex = -1;
        private readonly string _header;

        #region コンストラクタ、Initialized
        /// <summary>
        /// The chained constructor runs first, with a null header and the plugin's template key.
        /// _plugin is set afterwards, so Header reads the plugin's Name from then on.
        /// </summary>
        public EffectTipViewModel(MainViewModel handler, PluginViewModel plugin)
            : this(handler, null, plugin.UseResourceName)
        {
            _plugin = plugin;
        }

        /// <summary>
        /// Each tab gets a fresh GUID as UniqueKey. Only effects added to Effects are hooked to
        /// Effect_PropertyChanged; for removals and resets NewItems is null and the handler
        /// returns.
        /// </summary>
        public EffectTipViewModel(MainViewModel handler, string header, string resourcekey)
        {
            _handler = handler;
            _header = header;
            ResourceKey = resourcekey;
            UniqueKey = Guid.NewGuid().ToString();
            EffectStateCollection = new ObservableCollection<EffectStateViewModel>();
            Effects = new ObservableCollection<PencilViewModelBase>();
            Effects.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems == null) return;
                foreach (PencilViewModelBase effect in e.NewItems)
                {
                    effect.PropertyChanged += Effect_PropertyChanged;
                }
            };
        }

        /// <summary>
        /// Effectsがそろった後に呼ばれる
        /// </summary>
        public virtual void Initialized()
        {
        }
        #endregion

        #region プロパティ
        public MainViewModel Handler
        {
            // Both constructors take a MainViewModel, so the cast only restores the type of the
            // stored field; a null handler gives null.
            get { return (MainViewModel)_handler; }
        }

        /// <summary>
        /// タブの見出し
        /// </summary>
        public string Header
        {
            // Plugin tabs show the plugin's Name; other tabs show the header passed to the
            // constructor.
            get { return _plugin == null ? _header : _plugin.Name; }
        }

        /// <summary>
        /// タブのDataTemplateのキー
        /// </summary>
        public string ResourceKey { get; private set; }

        /// <summary>
        /// プリセットがタブを探すためのキー
        /// </summary>
        public string UniqueKey { get; private set; }

        /// <summary>
        /// プラグインのUniqueName（配置タブは空）
        /// </summary>
        public string TargetEffect
        {
            get { return _plugin == null ? "" : _plugin.UniqueName; }
        }

        /// <summary>
        /// ヘルプフォルダ内のページ
        /// </summary>
        public string HtmlHelp
        {
            // For example, a UseEffectName of "Blur" gives "Blur.html"; tabs without a plugin get
            // an empty string.
            get { return _plugin == null ? "" : _plugin.UseEffectName + ".html"; }
        }

        public ObservableCollection<PencilViewModelBase> Effects { get; private set; }

        /// <summary>
        /// キーフレーム（時刻順）
        /// </summary>
        public ObservableCollection<EffectStateViewModel> EffectStateCollection { get; private set; }

        public int SelectedKeyFrameIndex
        {
            get { return _selectedkeyframeindex; }
            // Raises the change even when the value is unchanged.
            set { _selectedkeyframeindex = value; OnPropertyChanged("SelectedKeyFrameIndex"); }
        }

        public bool ActivePositionControl { get; set; }

        public virtual double HorzPosition { get; set; }

        public virtual double VertPosition { get; set; }

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)_closebuttonvisibility; }
            set { _closebuttonvisibility = (int)value; OnPropertyChanged("CloseButtonVisibility"); }
        }

        /// <summary>
        /// エフェクトをかけない現在の画像
        /// </summary>
        public BitmapSource PreviewBitmap
        {
            // Every read asks the handler for a new bitmap at the canvas size; UpdatePreview
            // raises the change so bindings read it again.
            get { return Handler.GetPreviewBitmap(new Size(Handler.CanvasWidth, Handler.CanvasHeight), false); }
        }

        /// <summary>
        /// タブを閉じる（閉じるボタン）
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Created on first read; later reads return the same command.
                if (_closecommand == null)
                {
                    _closecommand = new DelegateCommand(Close);
                }
                return _closecommand;
            }
        }
        private DelegateCommand _closecommand;

        public void Close()
        {
            // Playback is stopped before the tab is removed from the handler's list.
            Handler.DoStop();
            Handler.EffectTips.Remove(this);
        }

        public void UpdatePreview()
        {
            OnPropertyChanged("PreviewBitmap");
        }

        /// <summary>
        /// エフェクトごとの、キーフレームで値が変わるプロパティ名
        /// </summary>
        public Hashtable[] EditHash
        {
            get
            {
                // One table per effect, at the same index as in Effects.
                var result = new Hashtable[Effects.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Hashtable();
                    // A name other than "Active" is kept when at least one keyframe's clone at
                    // index i holds a value that object.Equals finds unequal to attr.TargetObject.
                    // With no keyframes every table stays empty. The stored true is a placeholder:
                    // AttachActualData reads only the keys.
                    foreach (var attr in ((IBasicModelElement)Effects[i].AttachedModel).Attributes)
                    {
                        // the layout tab animates its position, scale and rotation only
                        if (attr.Name != "Active" && !(Effects[i].AttachedModel is SceneImageVariable && !attr.Name.StartsWith("BaseImage")) && EffectStateCollection.Any(s => !Equals(s.Targets[i].GetPropValue(attr.Name), attr.TargetObject)))
                        {
                            result[i][attr.Name] = true;
                        }
                    }
                }
                return result;
            }
        }
        #endregion

        #region キーフレーム
        private long StateTime(EffectStateViewModel state)
        {
            // Rounding maps a keyframe marked at TriggerTime T back to exactly T, despite
            // floating-point error in T / Duration * Duration. For example, ratio 0.25 with
            // Duration 10,000,000 gives 2,500,000. Because the time is kept as a ratio, a change
            // of Duration moves every keyframe proportionally.
            return (long)Math.Round(state.StateTimeRatio * _handler.Duration);
        }

        private int StateIndexAtTime()
        {
            // Returns the first keyframe whose tick time equals TriggerTime exactly, or -1; the
            // search is linear in the keyframe count.
            for (int i = 0; i < EffectStateCollection.Count; i++)
            {
                if (StateTime(EffectStateCollection[i]) == _handler.TriggerTime) return i;
            }
            return -1;
        }

        /// <summary>
        /// 現在の時刻にキーフレームを打つ（同じ時刻のものは置き換える）
        /// </summary>
        public void StateMarking()
        {
            var state = new EffectStateViewModel();
            // With Duration 0 the ratio is 0, so nothing is divided by zero.
            state.StateTimeRatio = _handler.Duration > 0 ? (double)_handler.TriggerTime / _handler.Duration : 0;
            foreach (var effect in Effects)
            {
                // One clone per effect, added in Effects order, which is what the Targets[i]
                // lookups elsewhere rely on.
                var clone = effect.Clone();
                var anime = clone.GetPropValue("Animations") as IList;
                // When the clone exposes an Animations list it is emptied, so the keyframe holds
                // no animations of its own.
                if (anime != null) anime.Clear();
                state.Targets.Add(clone);
            }
            int index = StateIndexAtTime();
            // A keyframe already at this time is removed and the new one takes its slot, so
            // marking twice at the same time replaces rather than duplicates.
            if (index >= 0)
            {
                EffectStateCollection.RemoveAt(index);
            }
            else
            {
                // Inserting after every keyframe with a smaller ratio keeps time order. For
                // example, ratios 0.2, 0.5 and 0.8 with a new 0.6 give index 2.
                index = EffectStateCollection.Count(s => s.StateTimeRatio < state.StateTimeRatio);
            }
            EffectStateCollection.Insert(index, state);
            SelectedKeyFrameIndex = index;
        }

        /// <summary>
        /// 現在の時刻のキーフレームを消す
        /// </summary>
        public void DeleteMark()
        {
            int index = StateIndexAtTime();
            // Nothing happens when no keyframe sits exactly at the current time.
            if (index < 0) return;
            EffectStateCollection.RemoveAt(index);
            // The selection is cleared even if another keyframe was selected.
            SelectedKeyFrameIndex = -1;
        }

        public void JumpNextKey()
        {
            // Relies on the collection being in time order; at or past the last keyframe nothing
            // happens.
            var state = EffectStateCollection.FirstOrDefault(s => StateTime(s) > _handler.TriggerTime);
            if (state != null) JumpKey(state);
        }

        public void JumpPrevKey()
        {
            // Takes the last keyframe strictly before the current time; at or before the first
            // keyframe nothing happens.
            var state = EffectStateCollection.LastOrDefault(s => StateTime(s) < _handler.TriggerTime);
            if (state != null) JumpKey(state);
        }

        private void JumpKey(EffectStateViewModel state)
        {
            // Moving TriggerTime to the keyframe's tick time means StateIndexAtTime finds this
            // keyframe afterwards.
            _handler.TriggerTime = StateTime(state);
            SelectedKeyFrameIndex = EffectStateCollection.IndexOf(state);
        }

        /// <summary>
        /// 現在の時刻の値を前後のキーフレームから補間してエフェクトに設定する
        /// </summary>
        public void AttachActualData()
        {
            // With no keyframes the effects keep their current values.
            if (EffectStateCollection.Count == 0) return;
            double pos = _handler.Duration > 0 ? (double)_handler.TriggerTime / _handler.Duration : 0;
            // next is the first keyframe after pos, or the last one when pos is past them all.
            // prev is the last keyframe at or before pos, or next when pos precedes them all.
            // Outside the keyframe range both are the same keyframe, rate is 0 and its values are
            // used as they are.
            var next = EffectStateCollection.FirstOrDefault(s => s.StateTimeRatio > pos) ?? EffectStateCollection.Last();
            var prev = EffectStateCollection.LastOrDefault(s => s.StateTimeRatio <= pos) ?? next;
            // For example, keyframes at 0.2 and 0.6 with pos 0.3 give a rate of 0.1 / 0.4 = 0.25.
            double rate = next.StateTimeRatio > prev.StateTimeRatio ? (pos - prev.StateTimeRatio) / (next.StateTimeRatio - prev.StateTimeRatio) : 0;
            // EditHash rebuilds its tables on every read, so it is read once here.
            var hash = EditHash;
            for (int i = 0; i < Effects.Count; i++)
            {
                foreach (string name in hash[i].Keys)
                {
                    object from = prev.Targets[i].GetPropValue(name);
                    object to = next.Targets[i].GetPropValue(name);
                    // Types with no interpolation, and any rate of 0, take the earlier keyframe's
                    // value unchanged, so those properties step at keyframe times.
                    var ip = InterpolationHandler.GetInterpolation(Effects[i].GetPropType(name));
                    // pos 0..0.5 of the interpolation runs from min to center
                    Effects[i].SetPropValue(name, ip == null || rate == 0 ? from : ip.GetValue(rate / 2, from, to, to));
                }
            }
        }

        /// <summary>
        /// 編集アニメーション（キーフレームの時刻での変更をキーフレームに反映する）の有効、無効
        /// </summary>
        public void ActiveEditAnimation(bool value)
        {
            // Effect_PropertyChanged reads this flag before copying a change into a keyframe.
            _editanimation = value;
        }

        private void Effect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var effect = (PencilViewModelBase)sender;
            // Skips changes while edit animation is off, when there is no handler, or for names
            // the effect reports no type for.
            if (!_editanimation || _handler == null || effect.GetPropType(e.PropertyName) == null) return;
            int index = StateIndexAtTime();
            if (index < 0) return;
            // Copies the new value into this effect's clone, found by its index in Effects, inside
            // the keyframe at the current time. With no keyframe there, the change stays on the
            // live effect only.
            EffectStateCollection[index].Targets[Effects.IndexOf(effect)].SetPropValue(e.PropertyName, effect.GetPropValue(e.PropertyName));
        }

        /// <summary>
        /// キーフレームの表示を更新する
        /// </summary>
        public void UpdateAnimationData()
        {
            // Raises the change for the collection property itself, so bindings re-read the whole
            // list.
            OnPropertyChanged("EffectStateCollection");
        }

        public void RecalcAnimationData()
        {
            // Only refreshes the display; nothing is recalculated here.
            UpdateAnimationData();
        }

        /// <summary>
        /// エフェクトをキーフレームの値に戻す
        /// </summary>
        public void RestoreAnimation()
        {
            // Edit animation is off while interpolated values are written; otherwise each write at
            // a keyframe time would be copied back into that keyframe. It is switched on again
            // afterwards, whatever its state was before.
            ActiveEditAnimation(false);
            AttachActualData();
            ActiveEditAnimation(true);
        }
        #endregion
    }
}
