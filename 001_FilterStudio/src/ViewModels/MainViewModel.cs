/*
 * Drives the main window of an image-filter editor: it holds one source image variable, a list of
 * effect tabs built from plugins or presets, and the commands for preview, still capture, movie
 * export, parameter files, user styles and licensing. Effect tabs live in EffectTips, and every
 * change to that collection rebuilds ImageVariable.Effects and marks the project modified;
 * InitializeEffect puts a fixed layout tab at index 0 before any other tab is added. Initialize
 * must run after the scene resource is attached, since it looks up the scene, audio, logo and
 * image variable that most other members read. Playback state flows through MyStatus, whose
 * changes reach ChangedMyPropertyHandler to sync the tabs' edit animations and the canvas size,
 * and MovieOutput finishes by setting MyStatus to MAKE_VIDEO. View settings, the serial key and
 * the trial deadline are kept under the current user's registry, and a background worker fetches
 * notices and the latest version number when a network is available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.ViewModel;

using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.Engine.PhotoMovie.File.Value;
using Quarovan.WPFLib.Views.PhotoMovie;

using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Common;
using System.ComponentModel;
using System.Windows.Media;

using System.Windows.Threading;

using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Linq;
using System.Net;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;
using Quarovan.WPFLibCore;
using System.Linq;
using System.Net.NetworkInformation;
using Quarovan.WPFLib.Control.PhotoMovie;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// プレビュー画面、出力画面の操作を行う
    /// </summary>

    public class MainViewModel : ContextHandlerViewModel
    {

        #region Contractor

        /// <summary>
        /// Contractor.
        /// </summary>
        /// 
        public MainViewModel()
        {
            // Both canvas sides start at the 1024 design size; SetCanvasSize reshapes them later,
            // once an image and an output aspect ratio are known.
            this.CanvasWidth = _canvasdesignsize;
            this.CanvasHeight = _canvasdesignsize;
            // -1 marks that no key has been accepted; UpdateSerial treats any value of zero or
            // less as trial, and DropSourceFile and ImportFile refuse to act while the value is
            // negative.
            this.SerialNumber = -1;
            this.FramePriority = true;

            // エディット部分の状態を読む
            ReadEditState();

            // シリアルキーを読む
            SerialText = ReadSerial();

            // A stored key is checked against the product id and the hash comparison result
            // becomes SerialNumber, so a stored key that yields zero or less still leaves IsTrial
            // true. LogoImage is still null at this point, so UpdateSerial only sets IsTrial here.
            if (!string.IsNullOrEmpty(SerialText))
            {
                SerialNumber = CHashChecker.CompareHashKey(Properties.Resources.PE_UID, SerialText);
                UpdateSerial();
            }

            // 自身のプロパティ変更のハンドリング
            this.PropertyChanged += new PropertyChangedEventHandler(ChangedMyPropertyHandler);

            // Routes CommonException reports raised by the library to RaiseReportHandler, which
            // shows alert windows and can shut the application down.
            CommonException.RaiseReportDelegateFunc = new RaiseReportDelegate(RaiseReportHandler);

            ParamSaveFileName = "";

            // Read from the registry before the worker starts, because WorkerDoWork uses this flag
            // to choose the test version-check address instead of the normal one.
            IsInfoTest = CheckInfomationTestMode(); ;

            // Building the ratio list assigns OutputAsRate, whose setter runs CalcCanvasSize; that
            // returns at once because ImageVariable is still null.
            InitAsRatioCollection();

            // ネットワークに接続しているか?
            if(NetworkInterface.GetIsNetworkAvailable())
            {
                // バージョンチェックと広告領域をWebから取得
                // 終了はバックグラウンドイベント WorkerRunWorkerCompleted()
                worker.DoWork += WorkerDoWork;
                // The completion handler does nothing, so the results of the web check are applied
                // inside WorkerDoWork itself, through CheckCurrentVersion.
                worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
                // The web check starts only when a network interface reports available; otherwise
                // the notices stay empty and the advert timer is never started.
                worker.RunWorkerAsync();
            }

            // EffectTips is created only here. Every add, remove or clear fires
            // EffectTips_CollectionChanged, which dereferences ImageVariable without a null check,
            // so tabs can only be changed after Initialize has set ImageVariable.
            EffectTips = new ObservableCollection<EffectTipViewModel>();
            EffectTips.CollectionChanged += EffectTips_CollectionChanged;

            LockSelectedData = false;
            // The backing field starts false, so this assignment runs the setter;
            // EffectEnableOperation returns early because ImageVariable is not set yet.
            EffectEnable = true;

            // Plugins and presets come from shared App collections; each plugin is given this view
            // model as its parent before any tab is built from it.
            foreach (var plugin in this.PluginList)
            {
                plugin.ParentViewModel = this;
            }

            // CreateEffect throws NullReferenceException when AttachedModel is not a
            // ContextHandler, so prebuilding the preset view models here depends on AttachedModel
            // already being one.
            foreach (var preset in this.PresetList)
            {
                // プレビュー、出力でエフェクトを取るため
                CreateEffectViewModels(preset);
            }

            foreach (var preset in this.UserPresetList)
            {
                // プレビュー、出力でエフェクトを取るため
                CreateEffectViewModels(preset);
            }
        }

        /// <summary>
        /// The first entry, ASRATIO_SOURCE, has 0:0 ratios; the sizing code treats a zero ratio as
        /// keeping the source's own proportions, and this entry is also the initial OutputAsRate.
        /// </summary>
        private void InitAsRatioCollection()
        {
            this.OutputAsRate = new AsRatioInfo(ASRATIO.ASRATIO_SOURCE, "素材と同じ", 0, 0);
            this.AsRatioCollection.Add(this.OutputAsRate);
            this.AsRatioCollection.Add(new AsRatioInfo(ASRATIO.ASRATIO_16_9, "16：9", 16, 9));
            this.AsRatioCollection.Add(new AsRatioInfo(ASRATIO.ASRATIO_4_3, "4：3", 4, 3));
            this.AsRatioCollection.Add(new AsRatioInfo(ASRATIO.ASRATIO_1_1, "正方形", 1, 1));
            this.AsRatioCollection.Add(new AsRatioInfo(ASRATIO.ASRATIO_3_1, "バナー(3:1)", 3, 1));
            this.AsRatioCollection.Add(new AsRatioInfo(ASRATIO.ASRATIO_4_1, "バナー(4:1)", 4, 1));

        }

        /// <summary>
        /// The finalizer passes false, so Dispose skips the worker and the timer; nothing is
        /// released on that path.
        /// </summary>
        ~MainViewModel()
        {
            // Finalizer
            Dispose(false);
        }

        /// <summary>
        /// Only the worker is released and the advert timer stopped, and only on an explicit Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (worker != null)
                {
                    worker.Dispose();
                    worker = null;
                }
                // The timer is stopped on every explicit Dispose, even when an earlier call
                // already released the worker.
                dispatcherTimer.Stop();
            }
        }
        #endregion

        #region RaiseReportHandler
        /// <summary>
        /// Library error hook. Code 0 with ExtCode 1000 shows an initialisation error and then
        /// shuts the application down once the modal alert closes; ExtCode 1002 shows a
        /// video-memory alert for one specific inner error code and nothing for any other; every
        /// other report shows the exception message with the supplied text. The method returns
        /// false on every path.
        /// </summary>
        public static bool RaiseReportHandler(CommonException exception, string message)
        {


            if (exception.Code == 0 && exception.ExtCode == 1000)
            {
                AlertWindow win = new AlertWindow(Application.Current.MainWindow, ((System.Exception)exception).Message, FilterStudio.Properties.Resources.Alert_InitD3DError + "\n" + message);
                win.ShowDialog();
                Application.Current.Shutdown();
            }
            else if (exception.Code == 0 && exception.ExtCode == 1002)
            {
                if (exception.InnerErrorCode == -2147024882)
                {

                    string strerr = FilterStudio.Properties.Resources.mess_VideoMemoryErrormeasures;
                    // When 8-bit textures are not yet in use, the alert adds a suggestion to
                    // switch to them; the IsUse8BitTexture property of this class toggles that
                    // same App flag.
                    if (!App.IsUse8BitTexture)
                    {
                        strerr += "\n"+FilterStudio.Properties.Resources.mess_VideoMemoryErrormeasure_8bit;
                    }

                    AlertWindow win = new AlertWindow(Application.Current.MainWindow, FilterStudio.Properties.Resources.Allert_VideoMemoryError,strerr);
                    win.ShowDialog();
                }
            }
            else
            {
                AlertWindow win = new AlertWindow(Application.Current.MainWindow, ((System.Exception)exception).Message, message);
                win.ShowDialog();
            }


            return false;
        }
        #endregion
        /// <summary>
        /// 各エフェクトレイヤーの選択状態を解除
        /// </summary>
        private void ClearSelectedState()
        {
            // -1 means no key frame is selected in a tab.
            foreach (var effect in this.EffectTips)
            {
                effect.SelectedKeyFrameIndex = -1;
            }
        }

        /// <summary>
        /// 各エフェクトレイヤーのアニメカウントを更新
        /// </summary>
        private void UpdateAnimationData()
        {
            foreach (var effect in this.EffectTips)
            {
                effect.UpdateAnimationData();
            }
        }

        private void RecalcAnimationData()
        {
            foreach (var effect in this.EffectTips)
            {
                effect.RecalcAnimationData();
            }
        }

        /// <summary>
        /// 各エフェクトレイヤーの選択状態を自動的に解除するかどうか
        /// (一時的にオフにする場合に使う)
        /// </summary>
        public bool LockSelectedData { get; set; }

        /// <summary>
        /// Reacts to this view model's own notifications. A MyStatus change clears tab selection
        /// unless LockSelectedData is set, refreshes animation counts, resizes the canvas, mirrors
        /// PLAY_NOW into IsPlaying and switches edit animations; TriggerTimeChanged re-attaches
        /// data for the new time.
        /// </summary>
        private void ChangedMyPropertyHandler(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MyStatus")
            {
                if (!LockSelectedData)  ClearSelectedState();
                UpdateAnimationData();
                CalcCanvasSize();
                // IsPlaying is true only for PLAY_NOW; STOP and MAKE_VIDEO both leave it false.
                if (MyStatus == PlayStatus.PLAY_NOW && !IsPlaying)
                {
                    IsPlaying = true;
                }
                else if (MyStatus != PlayStatus.PLAY_NOW && IsPlaying)
                {
                    IsPlaying = false;
                }

                // During preview and export the tabs' edit animations are switched off. On STOP
                // the data for the current time is attached first and editing is switched back on
                // afterwards.
                switch (MyStatus)
                {
                    case PlayStatus.PLAY_NOW:       // プレビュー再生
                    case PlayStatus.MAKE_VIDEO:     // 書き出し
                        ActiveEditAnimation(false);
                        break;
                    case PlayStatus.STOP:          // プレビュー停止
                        AttachActualData();
                        ActiveEditAnimation(true);
                        break;
                }
            }
            else if (e.PropertyName == "TriggerTimeChanged")
            {
                if (!LockSelectedData)
                {
                    ClearSelectedState();
                }
                // While stopped, editing is switched off, the data for the new time attached and
                // editing switched on again, the same order used on STOP; while playing or
                // exporting only the data is attached.
                if (MyStatus == PlayStatus.STOP)
                {
                    UpdateAnimationData();
                    ActiveEditAnimation(false);
                    AttachActualData();
                    ActiveEditAnimation(true);
                }
                else
                {
                    AttachActualData();
                }
            }
        }

        private void RestoreAnimation()
        {
            foreach(var effect in this.EffectTips)
            {
                effect.RestoreAnimation();
            }
        }

        /// <summary>
        /// This helper and its neighbours each forward one call to every tab in EffectTips, in
        /// collection order.
        /// </summary>
        private void ActiveEditAnimation(bool value)
        {
            foreach (var effect in this.EffectTips)
            {
                effect.ActiveEditAnimation(value);
            }
        }

        private void AttachActualData()
        {
            foreach (var effect in this.EffectTips)
            {
                effect.AttachActualData();
            }
        }

        /// <summary>
        /// メインViewModelの情報を取得
        /// </summary>
        public void Initialize()
        {
            // Both lookups are made on the attached resource; if the scene or the BGM view model
            // is missing, Initialize returns early and leaves ImageVariable, the handlers and the
            // tabs unset, so members that read ImageVariable would then see null.
            Scene = GetViewModel("RenderScene") as SceneViewModel;
            if (Scene == null) return;

            Audio = GetViewModel("BGM") as AudioExtViewModel;
            if (Audio == null) return;

            // LogoImage may be null; UpdateSerial, LogoActive and GetPreviewBitmap each check it
            // before use.
            LogoImage = Scene.GetViewModel("Logo") as PencilViewModelBase;

            // Run again now that LogoImage exists, so the logo's Active flag is set as well as
            // IsTrial.
            UpdateSerial();


            // The clone taken right after the lookup is the baseline that InitializeEffect uses to
            // restore the image's animations each time the tabs are reset.
            ImageVariable = Scene.VariableHash["Canvas.Image01"] as SceneImageVariableExtViewModel;
            _initimagevariable = ImageVariable.Clone() as SceneImageVariableExtViewModel;
            ImageVariable.PropertyChanged += ImageView_PropertyChanged;
            
            // Must follow the ImageVariable lookup, because InitializeEffect and the collection
            // handler both write into ImageVariable.
            this.InitializeEffect();

            // Building the tabs set IsModified through the collection handler, so it is cleared
            // afterwards to mark the fresh project as unchanged.
            IsModified = false;
            // ResetParam removes these subscriptions and CreateNew calls it before running
            // Initialize again, so each handler stays attached once.
            OnEndPreview += OnEndPreviewHandler;
            OnEndOutput += OnEndOutputHandler;

            ParamSaveFileName = string.Empty;

            UnselectPresetListBox();
        }
        /// <summary>
        /// Snapshot of the image variable as first loaded; while it is null InitializeEffect
        /// restores no animations.
        /// </summary>
        private SceneImageVariableExtViewModel _initimagevariable = null;

        /// <summary>
        /// 各エフェクトレイヤーの初期化
        /// </summary>
        public void InitializeEffect()
        {
            // firstEffect only records whether any tab existed before the reset: when none did,
            // this is the first build and only then are the base rotation, scale and translation
            // reset; later resets keep the user's placement.
            EffectTipViewModel firstEffect=null;
            if( this.EffectTips.Count != 0)
            firstEffect = this.EffectTips[0];
            // Clearing fires EffectTips_CollectionChanged, which empties ImageVariable.Effects and
            // sets IsModified.
            this.EffectTips.Clear();
            this.ImageVariable.Animations.Clear();

            if(this._initimagevariable != null)
            {
                // The live animation list is emptied and refilled from the snapshot on every
                // reset, so key frames added to the image since Initialize are discarded.
                foreach(PencilViewModelBase item in this._initimagevariable.Animations)
                {
                    PencilViewModelBase animationClone = item.Clone();
                    this.ImageVariable.Animations.Add(animationClone);
                }
            }

            if(firstEffect == null)
            {
                this.ImageVariable.BaseImageRotate = 0;
                this.ImageVariable.BaseImageScale = 1;
                this.ImageVariable.BaseImageTranslate = new Point(0, 0);
            }

            // The layout tab wraps ImageVariable itself and hides its close button; it is added
            // first, which puts it at index 0, where AddEffect(EffectTipStorage) writes image key
            // frames and where PresetSet selects it.
            EffectTipViewModel vm = new ImageEffectTip(this, "配置・サイズ", "ImageTabItemDataTemplate");
            vm.CloseButtonVisibility = System.Windows.Visibility.Hidden;
            vm.Effects.Add(this.ImageVariable);

            this.EffectTips.Add(vm);

            // Selecting it runs AttachSelectEffectTip, which pulls the tab's position values and
            // state collection into this view model.
            this.SelectedEffectTip = vm;

            // Has no visible effect when EffectEnable is already true, because the setter returns
            // on an equal value.
            this.EffectEnable = true;
        }

        /// <summary>
        /// Undoes the wiring made by Initialize. EffectTips.Clear still runs the collection handler
        /// against the old ImageVariable, which is then detached, and the preview and output end
        /// handlers are removed.
        /// </summary>
        protected virtual void ResetParam()
        {
            EffectTips.Clear();

            if (ImageVariable != null)
            {
                ImageVariable.PropertyChanged -= ImageView_PropertyChanged;
            }

            OnEndPreview -= OnEndPreviewHandler;
            OnEndOutput -= OnEndOutputHandler;
        }

        /// <summary>
        /// ピクチャタブのエフェクトvmコレクションの更新
        /// </summary>
        void EffectTips_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // ImageVariable.Effects is rebuilt from scratch on every change to EffectTips, in tab
            // order, keeping only members that are EffectViewModelBase; each kept effect is
            // switched on or off to match EffectEnable.
            ImageVariable.Effects.Clear();
            foreach (var item in this.EffectTips)
            {
                foreach (var subitem in item.Effects)
                {
                    EffectViewModelBase vm = subitem as EffectViewModelBase;
                    if (vm != null)
                    {
                        vm.Active = EffectEnable;
                        ImageVariable.Effects.Add(vm);
                    }
                }
            }
            // Any change to the tab collection, including the resets done by InitializeEffect,
            // marks the project as modified; Initialize, PresetSet and AppendPreset clear the flag
            // after building tabs themselves.
            IsModified = true;
        }

        /// <summary>
        /// プラグインからエフェクトを作成
        /// </summary>
        private EffectTipViewModel CreateEffect(PluginViewModel plugin)
        {
            // Builds one effect tab from a plugin. The plugin's UseEffectName selects a resource
            // whose "Effects" attribute lists the effect models; each model gets a new view model
            // added to the tab. A non-ContextHandler AttachedModel makes this throw.
            ContextHandler ContextHandlerModel = AttachedModel as ContextHandler;
            if (ContextHandlerModel == null) throw new NullReferenceException("AttachedModel (ContextHandler)");

            var r = ObjectCreator.GetResource(plugin.UseEffectName, ContextHandlerModel);
            // Returns null rather than throwing when the resource is missing, lists no effects, or
            // the custom tab class cannot be created; every caller skips the plugin in that case.
            if (r == null) return null;

            var attr = r.GetAttribute("Effects");
            if (attr == null || attr.List.Count < 1) return null;


            EffectTipViewModel tip;
            // A plugin may name its own tab class; it is created by name with (this, plugin) as
            // constructor arguments and must derive from EffectTipViewModel, otherwise the as-cast
            // gives null and no tab is made.
            if (String.IsNullOrEmpty(plugin.EffectTipClassName))
            {
                tip = new EffectTipViewModel(this,plugin);
            }
            else
            {
                object[] args = new object[] {this,plugin};
                tip = AssemblyHandler.CreateInstance(plugin.EffectTipClassName,args) as EffectTipViewModel;
                if (tip == null)
                {
                    return null;
                }
            }

            foreach (var item in attr.List)
            {
                var value = ObjectCreator.CreateViewModel(item.TargetViewModel, (ContextHandlerViewModel)this);
                // The view model is attached to a clone of the resource item rather than the item
                // itself, then stored in the tab as a PencilViewModelBase.
                value.Attach(item.Clone());
                var evm = value as PencilViewModelBase;
                tip.Effects.Add(evm);
            }
            // Initialized is called once, after all effect view models are in the tab.
            tip.Initialized();

            return tip;
        }

        /// <summary>
        /// プラグインからエフェクト作成し、EffectTipsにセットする。
        /// </summary>
        public void AddPlugin(PluginViewModel plugin)
        {
            // On success the new tab is appended after the existing ones and becomes the selected
            // tab, which runs AttachSelectEffectTip.
            var vm = CreateEffect(plugin);
            if (vm != null)
            {
                EffectTips.Add(vm);
                var n = EffectTips.IndexOf(vm);
                this.SelectedEffectTip = vm;
            }
        }

        /// <summary>
        /// プラグインからエフェクト(target)作成し、EffectTipsにセットする。
        /// </summary>
        private void AddEffect(PluginViewModel plugin, PresetEffect target)
        {
            // Used by PresetSet: builds a tab for one preset entry, copies each PresetValue onto
            // every effect whose ObjectName equals val.Effect, then appends the tab.
            var vm = CreateEffect(plugin);
            if (vm == null) return;

            var list = target.Values;

            foreach (var item in vm.Effects)
            {
                var name = item.GetPropValue("ObjectName") as string;
                if (string.IsNullOrEmpty(name)) continue;

                foreach (var val in list)
                {
                    if (val.Effect == name)
                    {
                        // The stored string is converted to the property's type; when several
                        // values name the same effect and target, the later one overwrites the
                        // earlier.
                        item.SetPropValueConvert(val.Target, val.Value);
                    }
                }
            }
            if (vm != null)
            {
                EffectTips.Add(vm);
                // The tab's UniqueKey is stored back on the preset entry; SetPresetLevel uses it
                // to find this tab again when the level changes.
                target.AttachedEffect = vm.UniqueKey;
            }
        }

        /// <summary>
        /// プラグインを作る。
        /// ProjectStorageのStateTipはここではつくらない。
        /// </summary>
        public void CreateEffectViewModels(EffectPresetViewModel preset)
        {
            // Builds effect view models for every preset entry whose plugin exists, sets the
            // preset's values on them and attaches the flat list of effects to the preset; the tab
            // objects themselves are dropped. Entries with no matching plugin, or whose tab cannot
            // be built, contribute nothing.
            var temp = new List<PencilViewModelBase>();
            foreach (var effect in preset.Effects)
            {
                var plugin = SearchPlugin(effect.Target);
                if (plugin != null)
                {
                    // view models
                    var efvm = CreateEffect(plugin);
                    var list = effect.Values;
                    if (efvm == null)
                    {
                        continue;
                    }
                    foreach (var item in efvm.Effects)
                    {
                        var name = item.GetPropValue("ObjectName") as string;
                        // Effects without an ObjectName are skipped entirely, so they get no
                        // values and are left out of the list attached to the preset.
                        if (string.IsNullOrEmpty(name)) continue;

                        foreach (var val in list)
                        {
                            if (val.Effect == name)
                            {
                                item.SetPropValueConvert(val.Target, val.Value);
                            }
                        }
                        // models
                        temp.Add(item);
                    }
                }
            }
            preset.Attach(temp);

        }

        /// <summary>
        /// Presetプロパティのある物に使う。
        /// </summary>
        private void SetEffectValue(IList<PencilViewModelBase> list, ProjectStateSet set)
        {
            // Applies one stored value to the first effect whose ObjectName equals set.Effect;
            // later effects with the same name are left untouched.
            foreach (var item in list)
            {
                var name = item.GetPropValue("ObjectName") as string;
                if (string.IsNullOrEmpty(name)) continue;

                if (set.Effect == name)
                {
                    item.SetPropValueConvert(set.Target, set.Value);
                    break;
                }
            }
            return;
        }

        /// <summary>
        /// ユーザ定義ファイルからプロジェクトを復元
        /// </summary>
        /// <param name="target"></param>
        /// <param name="effecttip"></param>
        private void SetKeyFrameAnimations(EffectTipViewModel target, EffectTipStorage effecttip)
        {
            // Restores key-frame states: for each stored state a new EffectStateViewModel gets a
            // clone of every effect in the tab, the stored per-effect values are applied to those
            // clones, then the state's own attributes are set and it is appended to the tab's
            // EffectStateCollection.
            foreach (var item in effecttip.States)
            {
                var state = new EffectStateViewModel();

                foreach (var effect in target.Effects)
                {
                    var modelclone = effect.Clone() as PencilViewModelBase;

                    var aniclone = modelclone.GetPropValue("Animations") as System.Collections.IList;
                    if (aniclone != null)
                    {
                        aniclone.Clear(); // viewmodelがアタッチ時にaddするので先に消しておく
                    }

                    state.Targets.Add(modelclone);
                }

                // Only StateTipStorate items carry per-effect values; any other state item
                // receives just its own attributes.
                var storageitem = item as StateTipStorate;
                if (storageitem != null)
                {
                    foreach (var subitem in storageitem.Values)
                    {
                        var set = new ProjectStateSet();

                        // Each stored value is first loaded into a ProjectStateSet from its
                        // attribute hash, which gives the effect name, target property and value
                        // that SetEffectValue matches on.
                        ViewModelHelper.SetPropHashs(set, subitem.Attributes);
                        SetEffectValue(state.Targets, set);
                    }
                }
                ViewModelHelper.SetPropHashs(state, item.Attributes);
                target.EffectStateCollection.Add(state);
            }
        }

        /// <summary>
        /// ユーザ定義ファイルからプロジェクトを復元
        /// </summary>
        public void AddEffect(EffectTipStorage effecttip)
        {
            // An empty name marks the layout tab: the first Effects entry's attributes are written
            // straight onto ImageVariable and the key frames go to EffectTips[0], so this path
            // needs InitializeEffect to have run and Effects to hold at least one entry.
            if (String.IsNullOrEmpty(effecttip.Name))
            {
                // for Image View
                foreach (var item in effecttip.Effects[0].Attributes)
                {
                    // Attributes arrive as DictionaryEntry pairs; the key and value are read as
                    // strings, and a non-string value becomes null through the as-cast.
                    var pair = (System.Collections.DictionaryEntry)item;
                    this.ImageVariable.SetPropValueConvert(pair.Key as string, pair.Value as string);
                }

                SetKeyFrameAnimations(this.EffectTips[0], effecttip);
            }
            else
            {
                // An entry whose plugin is not in PluginList, or whose tab cannot be built, is
                // dropped without notice.
                var plugin = SearchPlugin(effecttip.Name);
                if (plugin != null)
                {
                    var vm = CreateEffect(plugin);
                    if (vm == null) return;
                    foreach (var item in vm.Effects)
                    {
                        var name = item.GetPropValue("ObjectName") as string;
                        if (string.IsNullOrEmpty(name)) continue;

                        foreach (var val in effecttip.Effects)
                        {
                            if (name == val.Name)
                            {
                                foreach (var attr in val.Attributes)
                                {
                                    var pair = (System.Collections.DictionaryEntry)attr;
                                    var key = pair.Key as string;
                                    // The "Name" attribute only tells which effect an entry
                                    // belongs to, so it is not written as a property.
                                    if (key == "Name") continue;
                                    item.SetPropValueConvert(key, pair.Value as string);
                                }

                            }
                        }
                    }

                    SetKeyFrameAnimations(vm, effecttip);
                    EffectTips.Add(vm);
                }
            }
        }

        /// <summary>
        /// プリセットの強弱を調整する
        /// </summary>
        private void SetPresetLevel(double pos, EffectTipViewModel tip, PresetValue val)
        {
            // Sets one preset value on a tab for the level pos. Values lacking Min or Max are set
            // as stored; otherwise the property's type selects an interpolator, which builds the
            // value string from pos, Min, Max and Value. A type with no interpolator falls back to
            // the stored value.
            foreach (var item in tip.Effects)
            {
                var name = item.GetPropValue("ObjectName") as string;
                if (string.IsNullOrEmpty(name)) continue;

                if (val.Effect == name)
                {
                    if (string.IsNullOrEmpty(val.Min) || string.IsNullOrEmpty(val.Max))
                    {
                        item.SetPropValueConvert(val.Target, val.Value);
                    }
                    else
                    {
                        var type = item.GetPropType(val.Target);
                        // An unknown property type ends the whole method, so any later effects in
                        // the tab are not visited for this value.
                        if (type == null) return;

                        var ip = InterpolationHandler.GetInterpolation(type);
                        if (ip == null)
                        {
                            item.SetPropValueConvert(val.Target, val.Value);
                        }
                        else
                        {
                            item.SetPropValue(val.Target, ip.GetValueString(pos, val.Min, val.Max, val.Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プリセットの強弱を調整する
        /// </summary>
        private void SetPresetLevel(double pos)
        {
            // Applies the level to the tabs built from the attached preset: each preset entry is
            // matched to its tab by the UniqueKey recorded by AddEffect, and each of the entry's
            // values is applied. Nothing happens before PresetSet attaches a preset or after
            // ResetPreset clears it.
            if (AttachedPreset == null) return;
            foreach (var effect in AttachedPreset.Effects)
            {
                foreach (var tip in EffectTips)
                {
                    if (tip.UniqueKey != effect.AttachedEffect) continue;;
                    foreach (var val in effect.Values)
                    {
                        SetPresetLevel(pos, tip, val);
                    }
                }
            }
        }

        /// <summary>
        /// When preview reaches its end the position is rewound to 0 before playback stops.
        /// </summary>
        private void OnEndPreviewHandler(object sender, EventArgs args)
        {
            TriggerTime = 0;
            DoStop();
        }

        /// <summary>
        /// Undoes the export setup made by MovieOutput: edit animations back on, effects back to
        /// the user's EffectEnable choice and the logo off; the window is then restored to normal
        /// and the completion notice shows the exported file name.
        /// </summary>
        void OnEndOutputHandler(object sender, EventArgs args)
        {
            ActiveEditAnimation(true);

            EffectEnableOperation(EffectEnable);
            LogoActive(false);

            // ファイル出力画像には、ロゴは入れない。

            this.MainWindowState = WindowState.Normal;

            RenderCompleteWindowRequest.Raise(
                new Confirmation { Content = this.ExpoertVM.FileName }, result => { });
        }

        #region Public methods
        /// <summary>
        /// Starting playback clears every tab's key-frame selection first; calling it while already
        /// playing does nothing.
        /// </summary>
        public void PlayVideo()
        {
            if (MyStatus != PlayStatus.PLAY_NOW)
            {
                ClearSelectedState();
                DoPlay();
            }
        }

        public void PauseVideo()
        {
            if (MyStatus == PlayStatus.PLAY_NOW)
            {
                DoStop();
            }
        }
        #endregion

        #region Scene値が変わった時に自動的に呼ばれるメソッド
        /// <summary>
        /// Only events from the current ImageVariable are handled; events from any other instance
        /// are ignored.
        /// </summary>
        private void ImageView_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (sender == null || args == null) return;

            var vm = sender as SceneImageVariableExtViewModel;
            if (vm == null || ImageVariable != vm) return;

            // A change of source size only resizes the canvas; the duration-related properties
            // recompute the playable length instead.
            if (args.PropertyName == "SourceWidth" || args.PropertyName == "SourceHeight")
            {
                CalcCanvasSize();
            }
            else
            {
                if (args.PropertyName == "SourceDuration")
                {
                    // A new source resets the in and out points to span the whole source.
                    ImageVariable.BeginPosition = 0;
                    ImageVariable.EndPosition = ImageVariable.SourceDuration;
                }
                if (args.PropertyName == "SourceDuration" || args.PropertyName == "EndPosition" || args.PropertyName == "Pitch")
                {
                    // Output length is the selected range divided by the playback pitch, truncated
                    // to a long: in point 0, out point 6000 and pitch 2 give 3000. The same value
                    // goes to this view model, the scene and the audio so all three share one
                    // length.
                    long desDuration = (long)((ImageVariable.EndPosition - ImageVariable.BeginPosition) / ImageVariable.Pitch);
                    Duration = desDuration;
                    Scene.Duration = desDuration;
                    Audio.Duration = desDuration;
                }
            }
        }

        /// <summary>
        /// Resizes only while previewing or stopped; in MAKE_VIDEO the size set by
        /// ResolutionSetting is kept, so the status change that starts an export does not undo it.
        /// </summary>
        private void CalcCanvasSize()
        {
            if (MyStatus == PlayStatus.PLAY_NOW)
            {
                CanvasSizePreview();
            }
            else if (MyStatus == PlayStatus.STOP)
            {
                CanvasSizeDesign();
            }
        }

        /// <summary>
        /// With a fixed output ratio the height is derived from the width and the passed height is
        /// discarded: width 1024 at 16:9 gives 1024 × 9 / 16 = 576. With the source ratio (W_Ratio
        /// 0) both values are used as given.
        /// </summary>
        private void SetCanvasSize(double width, double height)
        {
            if (this.OutputAsRate.W_Ratio != 0)
            {
                height = width * this.OutputAsRate.H_Ratio / this.OutputAsRate.W_Ratio;
            }
            CanvasWidth = width;
            CanvasHeight = height;
        }

        /// <summary>
        /// プレビューモードのキャンバスサイズを計算
        /// </summary>
        private void CanvasSizePreview()
        {
            // Fits the source into a 480 box: the longer side becomes 480 and the shorter side is
            // scaled by the source's own proportions; with no known source size a 480 square is
            // used. SetCanvasSize then applies the output ratio on top.
            if (ImageVariable == null) return;

            double w = 0.0;
            double h = 0.0;
            if (ImageVariable.SourceWidth <= 0 || ImageVariable.SourceHeight <= 0)
            {
                w = _canvaspreviewsize;
                h = _canvaspreviewsize;
            }
            else
            {
                if (ImageVariable.SourceWidth > ImageVariable.SourceHeight)
                {
                    w = _canvaspreviewsize;
                    h = _canvaspreviewsize * (ImageVariable.SourceHeight / ImageVariable.SourceWidth);
                }
                else
                {
                    h = _canvaspreviewsize;
                    w = _canvaspreviewsize * (ImageVariable.SourceWidth / ImageVariable.SourceHeight);
                }
            }
            SetCanvasSize(w, h);
        }

        /// <summary>
        /// デザインモードのキャンバスサイズを計算
        /// </summary>
        private void CanvasSizeDesign()
        {
            // Same steps as CanvasSizePreview with the 1024 design box; CalcCanvasSize uses this
            // one while stopped.
            if (ImageVariable == null) return;

            double w = 0.0;
            double h = 0.0;
            if (ImageVariable.SourceWidth <= 0 || ImageVariable.SourceHeight <= 0)
            {
                w = _canvasdesignsize;
                h = _canvasdesignsize;
            }
            else
            {
                if (ImageVariable.SourceWidth > ImageVariable.SourceHeight)
                {
                    w = _canvasdesignsize;
                    h = _canvasdesignsize * (ImageVariable.SourceHeight / ImageVariable.SourceWidth);
                }
                else
                {
                    h = _canvasdesignsize;
                    w = _canvasdesignsize * (ImageVariable.SourceWidth / ImageVariable.SourceHeight);
                }
            }
            SetCanvasSize(w, h);
        }

        /// <summary>
        /// 出力モードのキャンバスサイズを計算
        /// </summary>
        private void CanvasSizeSource()
        {
            // Uses the source's own pixel size, falling back to a 480 square when the size is
            // unknown; the output ratio is still applied by SetCanvasSize.
            if (ImageVariable == null) return;

            double w = 0.0;
            double h = 0.0;
            if (ImageVariable.SourceWidth <= 0 || ImageVariable.SourceHeight <= 0)
            {
                w = _canvaspreviewsize;
                h = _canvaspreviewsize;
            }
            else
            {
                w = ImageVariable.SourceWidth;
                h = ImageVariable.SourceHeight;
            }
            SetCanvasSize(w, h);
        }
        #endregion

        /// <summary>
        /// IsTrial becomes true for a SerialNumber of zero or less, including -1 for no key, and
        /// false for any positive value.
        /// </summary>
        private void UpdateSerial()
        {
            bool activelogo = false; // ロゴ表示

            if (SerialNumber > 0)
            {
                IsTrial = false;
            }
            else
            {
                IsTrial = true;
            }

            // The logo is switched off here; it is switched on only while a file is written,
            // through LogoActive(true) in SaveImage and MovieOutput when IsTrial is set.
            if (LogoImage != null)
            {
                LogoImage.SetPropValue("Active", activelogo);
            }
        }

        private void LogoActive(bool active)
        {
            if (LogoImage != null)
            {
                LogoImage.SetPropValue("Active", active);
            }
        }

        /// <summary>
        /// Longer-side lengths of the design canvas used while stopped and of the smaller preview
        /// canvas used while playing.
        /// </summary>
        private static readonly double _canvasdesignsize = 1024;
        private static readonly double _canvaspreviewsize = 480;
        #region Private properties
        public SceneViewModel Scene { get; private set; }
        public PencilViewModelBase LogoImage { get; private set; }
        private String ParamSaveFileName { get; set; }
        #endregion

        #region referenced animation ViewModels
        /// <summary>
        /// The BGM's fade animations, looked up by the Audio setter; null until an audio view model
        /// with those children is assigned.
        /// </summary>
        public AnimationViewModelBase AudioFadeInAnimation { get; private set; }
        /// <summary>
        /// Exposes the fade length as a time value: the getter returns 0 when the animation is
        /// missing or its duration is a rate rather than a time, and the setter stores an absolute
        /// time, replacing any rate.
        /// </summary>
        public long AudioFadeInDuration
        {
            get
            {
                if (AudioFadeInAnimation == null) return 0;
                if (AudioFadeInAnimation.Duration.IsTimeRate) return 0;
                return AudioFadeInAnimation.Duration.TimeValue;
            }
            set
            {
                if (AudioFadeInAnimation == null) return;
                AudioFadeInAnimation.Duration = new AnimationTimeParameter(value);
            }
        }
        public AnimationViewModelBase AudioFadeOutAnimation { get; private set; }
        public long AudioFadeOutDuration
        {
            get
            {
                if (AudioFadeOutAnimation == null) return 0;
                if (AudioFadeOutAnimation.Duration.IsTimeRate) return 0;
                return AudioFadeOutAnimation.Duration.TimeValue;
            }
            set
            {
                if (AudioFadeOutAnimation == null) return;
                AudioFadeOutAnimation.Duration = new AnimationTimeParameter(value);
            }
        }
        #endregion

        /// <summary>
        /// プレビュー用画像を取得
        /// </summary>
        /// <param name="sz"></param>
        public BitmapSource GetPreviewBitmap(Size sz, bool activeeffect)
        {
            // Renders a still at the given size with effects on or off as requested and the logo
            // hidden, then restores effects from EffectEnable and reapplies UpdateSerial in
            // finally, so the editing state is unchanged afterwards. Returns null when
            // FileOutElement is not a WPFCanvasView.
            var canvasview = FileOutElement as WPFCanvasView;
            WriteableBitmap preview=null;
            if (canvasview != null)
            {
                try
                {
                    EffectEnableOperation(activeeffect);
                    if (LogoImage != null) LogoImage.SetPropValue("Active", false);
                    preview = canvasview.DirectRender((int)sz.Width, (int)sz.Height);
                    System.Windows.Int32Rect dirtyRect = new Int32Rect(0, 0, (int)sz.Width, (int)sz.Height);
                    // Marking the full rectangle dirty between Lock and Unlock makes WPF treat the
                    // whole bitmap as updated when it is shown.
                    preview.Lock();
                    preview.AddDirtyRect(dirtyRect);
                    preview.Unlock();
                }
                finally
                {
                    EffectEnableOperation(EffectEnable);
                    UpdateSerial();
                }
            }

            return preview;
        }

        /// <summary>
        /// ファイル出力用のFrameworkElementを参照
        /// </summary>
        public FrameworkElement FileOutElement
        {
            get { return _fileoutElement; }
            set
            {
                if (_fileoutElement == value) return;
                _fileoutElement = value;
                base.OnPropertyChanged("FileOutElement");
            }
        }
        private FrameworkElement _fileoutElement;



        #region プラグインリスト

        /// <summary>
        /// The plugin and preset lists belong to App, so this view model reads the shared
        /// collections and never replaces them.
        /// </summary>
        public ObservableCollection<PluginViewModel> PluginList
        {
            get { return App.PluginList; }
        }
        public PluginViewModel SelectedPlugin
        {
            get { return _selectedPlugin; }
            set
            {
                if (_selectedPlugin == value) return;
                _selectedPlugin = value;
                base.OnPropertyChanged("SelectedPlugin");
            }
        }
        private PluginViewModel _selectedPlugin=null;

        #endregion

        /// <summary>
        /// プリセットタブ選択状況
        /// </summary>
        public int PresetTabIndex
        {
            get { return _presetTabIndex; }
            set
            {
                if (_presetTabIndex == value) return;
                _presetTabIndex = value;
                base.OnPropertyChanged("PresetTabIndex");
            }
        }
        private int _presetTabIndex = 0;

        #region プリセットリスト

        public ObservableCollection<EffectPresetViewModel> PresetList
        {
            get { return App.PresetList; }
        }
        /// <summary>
        /// Null assignments are ignored and no change is announced, so bindings are not refreshed
        /// by this setter.
        /// </summary>
        public EffectPresetViewModel SelectedUserset
        {
            get { return _selectedUserset; }
            set
            {
                if (value != null)
                {
                    _selectedUserset = value;
                }
            }
        }
        private EffectPresetViewModel _selectedUserset = null;

        #endregion

        #region ユーザプリセットリスト

        public ObservableCollection<EffectPresetViewModel> UserPresetList
        {
            get { return App.UserPresetList; }
        }


        /// <summary>
        /// SelectedStyle is the style PresetSet applies; the two setters below keep it in step, and
        /// it raises no notification of its own.
        /// </summary>
        public EffectPresetViewModel SelectedStyle
        {
            get { return _selectedStyle; }
            set { _selectedStyle = value; }
        }
        private EffectPresetViewModel _selectedStyle;

        /// <summary>
        /// The user and built-in selections exclude each other: choosing one stores it as
        /// SelectedStyle and clears the other's field, while null clears both this one and
        /// SelectedStyle. All three properties are announced so both list boxes refresh.
        /// </summary>
        public EffectPresetViewModel SelectedUserStyle
        {
            get { return _selectedUserStyle; }
            set
            {
                if (value != null)
                {
                    this.SelectedStyle = _selectedUserStyle = value;
                    _selectedPresetStyle = null;
                }else if( value == null )
                {
                    _selectedUserStyle = null;
                    this.SelectedStyle = null;
                }
                base.OnPropertyChanged("SelectedUserStyle");
                base.OnPropertyChanged("SelectedPresetStyle");
                base.OnPropertyChanged("SelectedStyle");
            }
        }
        private EffectPresetViewModel _selectedUserStyle = null;

        /// <summary>
        /// Mirror of SelectedUserStyle for the built-in preset list.
        /// </summary>
        public EffectPresetViewModel SelectedPresetStyle
        {
            get { return _selectedPresetStyle; }
            set
            {
                if (value != null)
                {
                    this.SelectedStyle = _selectedPresetStyle = value;
                    _selectedUserStyle = null;
                }
                else if (value == null)
                {
                    _selectedPresetStyle = null;
                    this.SelectedStyle = null;
                }

                base.OnPropertyChanged("SelectedUserStyle");
                base.OnPropertyChanged("SelectedPresetStyle");
                base.OnPropertyChanged("SelectedStyle");
            }
        }
        private EffectPresetViewModel _selectedPresetStyle = null;

        #endregion

        #region エフェクトを有効にするかどうか
        /// <summary>
        /// Turning effects off marks every effect in ImageVariable.Effects inactive without
        /// removing it; EffectTips_CollectionChanged applies the same flag to effects added later.
        /// </summary>
        public bool EffectEnable
        {
            get { return _effectenable; }
            set
            {
                if (_effectenable == value) return;
                _effectenable = value;
                base.OnPropertyChanged("EffectEnable");
                EffectEnableOperation(_effectenable);
            }
        }

        /// <summary>
        /// Capture, preview and export override the flag by calling this directly and then restore
        /// it from EffectEnable, so the user's setting itself is never changed by them.
        /// </summary>
        private void EffectEnableOperation(bool val)
        {
            if (ImageVariable == null || ImageVariable.Effects == null) return;

            foreach (var item in ImageVariable.Effects)
            {
                item.SetPropValue("Active", val);
            }
        }


        private bool _effectenable;

        #endregion

        #region 詳細用
        /// <summary>
        /// 詳細用フラグ
        /// </summary>
        public bool IsDetailMode
        {
            get { return _isDetailMode; }
            set
            {
                if (_isDetailMode == value) return;
                _isDetailMode = value;
                base.OnPropertyChanged("IsDetailMode");
            }
        }

        /// <summary>
        /// エディットモードのexpanderが初期状態でオープンかどうか
        /// </summary>
        public bool IsEditModeExpanded   
        {
            get { return _isEditModeExpanded; }
            set
            {
                if (_isEditModeExpanded == value) return;
                _isEditModeExpanded = value;
                base.OnPropertyChanged("IsEditModeExpanded");
            }
        }

        /// <summary>
        /// プラグインリストリストが初期状態でオープンかどうか
        /// </summary>
        public bool IsPluginListExpanded
        {
            get { return _isPluginListExpanded; }
            set
            {
                if (_isPluginListExpanded == value) return;
                _isPluginListExpanded = value;
                base.OnPropertyChanged("IsPluginListExpanded");
            }
        }


        #region private fields
        /// <summary>
        /// Defaults used until ReadEditState finds a stored application key.
        /// </summary>
        bool _isDetailMode = false;
        private bool _isEditModeExpanded = true;
        bool _isPluginListExpanded = false;
        #endregion
        #endregion

        #region 編集状態
        /// <summary>
        /// 編集状態フラグ
        /// </summary>
        public bool IsModified
        {
            get { return _ismodified; }
            set
            {
                // Set by any change to EffectTips and cleared after the programmatic rebuilds in
                // Initialize, PresetSet and AppendPreset; PresetSet asks for confirmation before
                // discarding tabs while it is true.
                if (_ismodified == value) return;
                _ismodified = value;
                base.OnPropertyChanged("IsModified");
            }
        }

        bool _ismodified = false;
        #endregion


        #region シリアルキー

        /// <summary>
        /// シリアルキー情報
        /// </summary>
        /// 
        public String SerialText
        {
            get
            {
                return _serialText;
            }
            set
            {
                if (_serialText == value) return;
                _serialText = value;
                base.OnPropertyChanged("SerialText");
            }
        }
        /// <summary>
        /// シリアルキーデコードした内容
        /// </summary>
        public long SerialNumber  
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                if (_serialNumber == value) return;
                _serialNumber = value;
                base.OnPropertyChanged("SerialNumber");
            }
        }

        private String _serialText= "";
        private long _serialNumber = -1;

        /// <summary>
        /// トライアル用フラグ
        /// </summary>
        public bool IsTrial
        {
            get { return _istrial; }
            set
            {
                if (_istrial == value) return;
                _istrial = value;
                base.OnPropertyChanged("IsTrial");
            }
        }
        bool _istrial = false;

        /// <summary>
        /// Days left in the trial, computed by calcremaindays when a trial starts; the setter
        /// notifies on every assignment, equal values included.
        /// </summary>
        public long TrialRemainDays   
        {
            get
            {
                return this._trialremaindays;
            }
            set
            {
                this._trialremaindays = value;
                base.OnPropertyChanged("TrialRemainDays");
            }
        }
        private long _trialremaindays = 0; //残り使用可能日数


        #endregion
        /// <summary>
        /// 再生中フラグ
        /// </summary>
        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                if (_isPlaying == value) return;
                _isPlaying = value;
                base.OnPropertyChanged("IsPlaying");
            }
        }
        private bool _isPlaying = false;


        #region 情報アドレス取得用
        
        /// <summary>
        /// 広告・お知らせ枠に表示する文言
        /// </summary>
        public String InfoText 
        {
            get
            {
                return _infoText;
            }
            set
            {
                if (_infoText == value) return;
                _infoText = value;
                base.OnPropertyChanged("InfoText");
            }
        }
        /// <summary>
        /// 更新ファイルがあった場合の情報取得先
        /// </summary>
        public String UpdateUrlText   
        {
            get
            {
                return _updateUrlText;
            }
            set
            {
                if (_updateUrlText == value) return;
                _updateUrlText = value;
                base.OnPropertyChanged("UpdateUrlText");
            }
        }
        /// <summary>
        /// 広告・お知らせコレクション
        /// </summary>
        public ObservableCollection<WebInfo> WebInfoCollection
        {
            get
            {
                return _webInfoCollection;
            }
            set
            {
                if (_webInfoCollection == value) return;
                _webInfoCollection = value;
                base.OnPropertyChanged("WebInfoCollection");
            }
        }
        /// <summary>
        /// カレントの広告・お知らせ
        /// </summary>
        public WebInfo CurrentInfo 
        {
            get
            {
                return _currentInfo;
            }
            set
            {
                if (_currentInfo == value) return;
                _currentInfo = value;
                base.OnPropertyChanged("CurrentInfo");
            }
        }
        /// <summary>
        /// 広告領域の文言
        /// </summary>
        public String AdvertiseText   
        {
            get
            {
                return _advertiseText;
            }
            set
            {
                if (_advertiseText == value) return;
                _advertiseText = value;
                base.OnPropertyChanged("AdvertiseText");
            }
        }
        /// <summary>
        /// 広告領域取得アドレス
        /// </summary>
        public String PurchaseURL   
        {
            get
            {
                return _purchaseURL;
            }
            set
            {
                if (_purchaseURL == value) return;
                _purchaseURL = value;
                base.OnPropertyChanged("PurchaseURL");
            }
        }


        private String _infoText = "";
        private String _updateUrlText = "http://updates.example/ff/";
        /// <summary>
        /// Filled by CheckCurrentVersion; dispatcherTimer_Tick cycles CurrentInfo through it once a
        /// minute.
        /// </summary>
        private ObservableCollection<WebInfo> _webInfoCollection = new ObservableCollection<WebInfo>();
        private WebInfo _currentInfo = new WebInfo();
        private String _advertiseText = "";
        private String _purchaseURL = "";

        #endregion

        /// <summary>
        /// 素材画像のイメージバリューを参照
        /// </summary>
        public SceneImageVariableExtViewModel ImageVariable  
        {
            get
            {
                return _imagevariable;
            }
            private set
            {
                _imagevariable = value;
                base.OnPropertyChanged("ImageVariable");
            }
        }
        private SceneImageVariableExtViewModel _imagevariable;

        /// <summary>
        /// 初期読み込みを行ったかどうか(プリセット)
        /// </summary>
        public bool IsLoadedPresets
        {
            get
            {
                return _isloadedpresets;
            }
            set
            {
                _isloadedpresets = value;
                base.OnPropertyChanged("IsLoadedPresets");
            }
        }
        private bool _isloadedpresets = false;

        /// <summary>
        /// 初期読み込みを行ったかどうか(ユーザプリセット）
        /// </summary>
        public bool IsLoadedUserPresets
        {
            get
            {
                return _isloadeduserpresets;
            }
            set
            {
                _isloadeduserpresets = value;
                base.OnPropertyChanged("IsLoadedUserPresets");
            }
        }
        private bool _isloadeduserpresets = false;

        /// <summary>
        /// Reads and writes the application-wide App flag; a change also raises StandByRequest with
        /// SetUse8BitTexture.
        /// </summary>
        public bool IsUse8BitTexture
        {
            get { return App.IsUse8BitTexture; }
            set
            {
                if (App.IsUse8BitTexture == value) return;
                App.IsUse8BitTexture = value;
                base.OnPropertyChanged("IsUse8BitTexture");
                RaiseRequest(this.StandByRequest, StandByControlParam.SetUse8BitTexture);
            }
        }

        /// <summary>
        /// メインウインドウ状態
        /// </summary>
        public WindowState MainWindowState
        {
            get { return _mainWindowState; }
            set
            {
                if (_mainWindowState == value) return;
                _mainWindowState = value;
                base.OnPropertyChanged("MainWindowState");
            }
        }
        private WindowState _mainWindowState;

        /// <summary>
        /// Changing the ratio resizes the canvas at once through CalcCanvasSize.
        /// </summary>
        public AsRatioInfo OutputAsRate
        {
            get { return this._OutputAsRate; }
            set
            {
                if (this._OutputAsRate == value) return;
                this._OutputAsRate = value;
                base.OnPropertyChanged("OutputAsRate");

                CalcCanvasSize();
            }
        }
        private AsRatioInfo _OutputAsRate = null;

        /// <summary>
        /// Selects the first collection entry with the given enum value; a value with no entry
        /// leaves OutputAsRate unchanged.
        /// </summary>
        public void SetASRatio(ASRATIO value)
        {
            foreach (AsRatioInfo item in this.AsRatioCollection)
            {
                if (item.asRatio == value)
                {
                    this.OutputAsRate = item;
                    break;
                }
            }
        }

        public ObservableCollection<AsRatioInfo> AsRatioCollection
        {
            get { return this._AsRatioCollection; }
            set
            {
                if (this._AsRatioCollection == value) return;
                this._AsRatioCollection = value;
                base.OnPropertyChanged("AsRatioCollection");
            }
        }
        private ObservableCollection<AsRatioInfo> _AsRatioCollection = new ObservableCollection<AsRatioInfo>();

        /// <summary>
        /// 音楽素材の参照
        /// </summary>
        public AudioExtViewModel Audio   
        {
            get
            {
                return _audio;
            }
            // A null audio keeps the previous fade animations rather than clearing them.
            set
            {
                _audio = value;
                if (_audio != null)
                {
                    this.AudioFadeInAnimation = _audio.GetViewModel("FadeIn") as AnimationViewModelBase;
                    this.AudioFadeOutAnimation = _audio.GetViewModel("FadeOut") as AnimationViewModelBase;
                }
                base.OnPropertyChanged("Audio");
            }
        }

        private AudioExtViewModel _audio;

        public MovieExportViewModel ExpoertVM
        {
            get { return _expoertVM; }
            set
            {
                _expoertVM = value;
                base.OnPropertyChanged("ExpoertVM");
            }
        }
        private MovieExportViewModel _expoertVM = new MovieExportViewModel();

        /// <summary>
        /// SaveImage encodes JPEG or PNG according to this value; JPEG is the starting choice.
        /// </summary>
        public ImageFormat OutputImageFormat
        {
            get { return _outputimageformat; }
            set { _outputimageformat = value; base.OnPropertyChanged("OutputImageFormat"); }
        }
        private ImageFormat _outputimageformat = ImageFormat.ImageJPEG;

        /// <summary>
        /// Setting the height derives the width into the backing field, not through the other
        /// setter, so the two never call each other. With a fixed ratio the arithmetic is integer:
        /// 540 at 16:9 gives 960, and 100 gives 1600 / 9 = 177. With the source ratio the width
        /// follows the source's proportions.
        /// </summary>
        public uint OutputImageHeight
        {
            get { return _outputimageheight; }
            set
            {
                _outputimageheight = value;

                // ImageVariable is read without a null check, so this setter is only usable after
                // Initialize; with no known source height the width is simply the source width.
                if (ImageVariable.SourceHeight > 0)
                {
                    if (this.OutputAsRate.H_Ratio != 0)
                    {
                        this._outputimagewidth = (this._outputimageheight * this.OutputAsRate.W_Ratio) / this.OutputAsRate.H_Ratio;
                    }
                    else
                    {
                        this._outputimagewidth = (uint)(this._outputimageheight * ImageVariable.SourceWidth / ImageVariable.SourceHeight);
                    }
                }
                else
                {
                    this._outputimagewidth = (uint)ImageVariable.SourceWidth;
                }

                base.OnPropertyChanged("OutputImageWidth");
                base.OnPropertyChanged("OutputImageHeight");
            }
        }
        private uint _outputimageheight=0;

        /// <summary>
        /// Width-driven counterpart of OutputImageHeight: 960 at 16:9 gives 960 × 9 / 16 = 540,
        /// with the same integer truncation and the same fallbacks.
        /// </summary>
        public uint OutputImageWidth
        {
            get { return _outputimagewidth; }
            set
            {
                _outputimagewidth = value;

                if (ImageVariable.SourceWidth > 0)
                {
                    if (this.OutputAsRate.W_Ratio != 0)
                    {
                        this._outputimageheight = (this._outputimagewidth * this.OutputAsRate.H_Ratio) / this.OutputAsRate.W_Ratio;
                    }
                    else
                    {
                        this._outputimageheight = (uint)(this._outputimagewidth * ImageVariable.SourceHeight / ImageVariable.SourceWidth);
                    }
                }
                else
                {
                    this._outputimageheight = (uint)ImageVariable.SourceHeight;
                }
                base.OnPropertyChanged("OutputImageHeight");
                base.OnPropertyChanged("OutputImageWidth");
            }

        }
        private uint _outputimagewidth=0;

        /// <summary>
        /// ドラッグ参照
        /// </summary>
        public DragEventArgs DropArgs
        {
            // DropSourceFile reads this and sets it back to null as soon as it has taken a file.
            get { return _dropArgs; }
            set
            {
                if (_dropArgs == value) return;
                _dropArgs = value;
                base.OnPropertyChanged("DropArgs");
            }
        }
        private DragEventArgs _dropArgs = null;

        /// <summary>
        /// 情報取得先を切り替える
        /// </summary>
        public bool IsInfoTest
        {
            // Set once in the constructor from the registry; WorkerDoWork picks the test address
            // when it is true.
            get { return _isInfoTest; }
            set
            {
                if (_isInfoTest == value) return;
                _isInfoTest = value;
                base.OnPropertyChanged("IsInfoTest");
            }
        }
        private bool _isInfoTest = false;


        #region エフェクト用
        /// <summary>
        /// Updates the stored position and notifies bindings without writing to SelectedEffectTip,
        /// unlike the two property setters below.
        /// </summary>
        public void UpdatePositionValue(double horz, double vert)
        {
            this._horzposition = horz;
            this._vertposition = vert;
            base.OnPropertyChanged("HorzPosition");
            base.OnPropertyChanged("VertPosition");
        }

        /// <summary>
        /// エフェクト位置用水平方向
        /// </summary>
        public double HorzPosition  
        {
            get
            {
                return _horzposition;
            }
            // Writes through to the selected tab so the position shown here and the tab's own
            // value stay the same.
            set
            {
                _horzposition = value;
                if (this.SelectedEffectTip != null)
                {
                    this.SelectedEffectTip.HorzPosition = value;
                }
                base.OnPropertyChanged("HorzPosition");
            }
        }
        /// <summary>
        /// エフェクト位置用垂直方向
        /// </summary>
        public double VertPosition   
        {
            get
            {
                return _vertposition;
            }
            set
            {
                _vertposition = value;
                if(this.SelectedEffectTip != null)
                {
                    this.SelectedEffectTip.VertPosition = value;
                }
                base.OnPropertyChanged("VertPosition");
            }
        }

        /// <summary>
        /// Starting position values, used until a selected tab supplies its own.
        /// </summary>
        private double _horzposition=0.3;
        private double _vertposition=0.3;
        #endregion

        /// <summary>
        /// エフェクトガイドツールの状態参照コレクション
        /// </summary>
        ObservableCollection<EffectStateViewModel> _effectstatecollection = null;
        /// <summary>
        /// Refers to the selected tab's own state collection, assigned by AttachSelectEffectTip;
        /// null when no tab is selected.
        /// </summary>
        public ObservableCollection<EffectStateViewModel> EffectStateCollection
        {
            get
            {
                return _effectstatecollection;
            }
            private set
            {
                _effectstatecollection = value;
                base.OnPropertyChanged("EffectStateCollection");
            }
        }

        /// <summary>
        /// スタイルの強弱
        /// </summary>
        public double PresetLevel
        {
            get
            {
                return _presetlevel;
            }
            // Every assignment reapplies the level to the attached preset's tabs even when the
            // value is unchanged, so assigning 0.5 again, as SetDefaultValue does, reapplies the
            // midpoint values.
            set
            {
                _presetlevel = value;
                base.OnPropertyChanged("PresetLevel");
                SetPresetLevel(_presetlevel);
            }
        }
        private double _presetlevel = 0.5;

        /// <summary>
        /// 参照設定済みプリセット
        /// </summary>
        public EffectPresetViewModel AttachedPreset
        {
            // Set by PresetSet and cleared by ResetPreset; SetPresetLevel does nothing while it is
            // null.
            get { return _attachedpreset; }
            private set { _attachedpreset = value; }
        }
        private EffectPresetViewModel _attachedpreset;

        /// <summary>
        /// Copies the selected tab's position, states and position-control flag into this view
        /// model. The Horz/VertPosition setters used here also write back to the tab, which
        /// receives its own values again.
        /// </summary>
        protected void AttachSelectEffectTip()
        {
            if (SelectedEffectTip != null)
            {
                this.SelectedEffectTip.SelectedKeyFrameIndex = -1; // ガイドツール表示のため
                this.HorzPosition = SelectedEffectTip.HorzPosition;
                this.VertPosition = SelectedEffectTip.VertPosition;
                this.EffectStateCollection = SelectedEffectTip.EffectStateCollection;
                this.ActivePositionControl = SelectedEffectTip.ActivePositionControl;
            }
            else
            {
                this.EffectStateCollection = null;
            }
            
        }

        /// <summary>
        /// エフェクトのコレクション参照
        /// </summary>
        public ObservableCollection<EffectTipViewModel> EffectTips
        {
            get { return _effecttips; }
            private set { _effecttips = value; }
        }
        private ObservableCollection<EffectTipViewModel> _effecttips;

        /// <summary>
        /// There is no equality check, so reassigning the same tab still reruns
        /// AttachSelectEffectTip and clears its key-frame selection.
        /// </summary>
        public EffectTipViewModel SelectedEffectTip
        {
            get { return _selectedeffecttip; }
            set
            {
                _selectedeffecttip = value;
                base.OnPropertyChanged("SelectedEffectTip");
                AttachSelectEffectTip();
            }
        }
        private EffectTipViewModel _selectedeffecttip=null;

        public bool ActivePositionControl
        {
            get
            {
                return _activepositioncontrol;
            }
            set
            {
                if (_activepositioncontrol == value) return;
                _activepositioncontrol = value;
                base.OnPropertyChanged("ActivePositionControl");
            }
        }
        private bool _activepositioncontrol=false;

        #region 受注設定用

        /// <summary>
        /// Each command property here creates its DelegateCommand on first access and returns the
        /// same instance afterwards.
        /// </summary>
        public ICommand CheckSerialCommand
        {
            get
            {
                if (_checkSerialCommand == null)
                {
                    _checkSerialCommand = new DelegateCommand(CheckSerial);
                }
                return _checkSerialCommand;
            }
        }
        DelegateCommand _checkSerialCommand;

        /// <summary>
        /// Empty text sets SerialNumber to -1 and leaves num at -1, so the invalid-key alert is
        /// shown too. For non-empty text a result of zero or less only shows the alert and keeps
        /// the previous SerialNumber; a positive result is stored, applied, written to the registry
        /// and confirmed.
        /// </summary>
        private void CheckSerial()
        {
            long num = -1;
            if (!string.IsNullOrEmpty(SerialText))
            {
                num = CHashChecker.CompareHashKey(Properties.Resources.PE_UID, SerialText);
            }
            else
            {
                SerialNumber = -1;
            }

            if (num <= 0)
            {
                FilterStudio.AlertWindow win = new FilterStudio.AlertWindow(Application.Current.MainWindow, FilterStudio.Properties.Resources.Alert_IlligalSerialKey, SerialText);
                win.ShowDialog();
            }
            else
            {
                SerialNumber = num;
                UpdateSerial();
                WriteSerial(SerialText);

                var md = new InformationWindowViewModel();
                md.Title = FilterStudio.Properties.Resources.mess_ConfirmSerialKey;
                md.Information = FilterStudio.Properties.Resources.mess_Thanks;
                // The callback is empty; the information window only reports and returns no
                // choice.
                InformationWindowRequest.Raise(new Confirmation { Content = md }, result => { });
            }

        }

        public ICommand StartTrialCommand
        {
            get
            {
                if (_startTrialCommand == null)
                {
                    _startTrialCommand = new DelegateCommand(StartTrial);
                }
                return _startTrialCommand;
            }
        }
        DelegateCommand _startTrialCommand;

        /// <summary>
        /// Converts a tick deadline into whole days left plus one. A tick is 100 ns, so a day is
        /// 10,000,000 × 86,400 = 864,000,000,000 ticks: a deadline 1.5 days away gives 1 + 1 = 2,
        /// exactly 3 days away gives 4, and a past deadline gives 0.
        /// </summary>
        private long calcremaindays(long limit)
        {
            long now = System.DateTime.Now.Ticks;
            long l = limit - now;
            if(l < 0) return 0;

            long days = (l / (1000L * 10000 * 60 * 60 * 24)) + 1;
            return days;
        }
        /// <summary>
        /// Starts or resumes the trial. A stored deadline already passed shows an alert and
        /// returns; a stored future deadline goes straight on; with no stored deadline (-1) the
        /// trial EULA is shown and, only if accepted, a deadline 30 days from now is written and
        /// read back.
        /// </summary>
        private void StartTrial()
        {
            // レジストリの内容を調べる
            CheckTrialLimit();
            long limit = ReadTrialLimit();
            if (limit >= 0)
            {
                if (limit <= System.DateTime.Now.Ticks)
                {
                    FilterStudio.AlertWindow win2 = new FilterStudio.AlertWindow(Application.Current.MainWindow, FilterStudio.Properties.Resources.mess_TrialLimitOver, "");
                    win2.ShowDialog();
                    return;
                }
            }
            else
            {
                // md is replaced inside the callback and checked after Raise returns, so the
                // initial true stands if the callback never runs.
                var md = new { callbackresult = true };
                TrialEulaWindowRequest.Raise(new Confirmation { Content = FilterStudio.Properties.Resources.TrialEULA }, 
                result => { md = new { callbackresult = result.Confirmed }; });

                if (md.callbackresult == false)
                {
                    return;
                }

                // 初めてトライアル
                WriteTrialLimit();
                limit = ReadTrialLimit();
            }
            TrialRemainDays = calcremaindays(limit);
            // The trial uses a key from the application resources, compared the same way as a user
            // key; SerialNumber becomes that comparison's result and UpdateSerial sets IsTrial
            // from it.
            SerialNumber = CHashChecker.CompareHashKey(Properties.Resources.PE_UID, Properties.Resources.DefaultSerialKey);
            UpdateSerial();

            var md2 = new InformationWindowViewModel();
            md2.Title = FilterStudio.Properties.Resources.mess_StartTrial;
            md2.Information = FilterStudio.Properties.Resources.mess_TrialMessage;
            InformationWindowRequest.Raise(new Confirmation { Content = md2 }, result => { });
        }
        #endregion




        public ICommand ExitCommand
        {
            get
            {
                if (exitCommand == null)
                {
                    exitCommand = new DelegateCommand(Exit);
                }
                return exitCommand;
            }
        }
        DelegateCommand exitCommand;

        private void Exit()
        {
            Application.Current.Shutdown();
        }



        #region プレビュー制御
        public ICommand MediaSelectCommand
        {
            get
            {
                if (_mediaSelectCommand == null)
                {
                    _mediaSelectCommand = new DelegateCommand(MediaSelect);
                }
                return _mediaSelectCommand;
            }
        }
        DelegateCommand _mediaSelectCommand;

        /// <summary>
        /// ファイル選択ボタン
        /// </summary>
        public void MediaSelect()
        {
            // Playback is stopped before the modal file dialog opens.
            DoStop();

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Properties.Resources.InportFileFilter;

            if (dlg.ShowDialog() == true)
            {
                String filename = dlg.FileName;
                try
                {
                    bool result = ImageValidator.IsValid(filename);
                    if (result)
                    {
                        // A valid file becomes the source; the position is rewound, the previous
                        // export file name cleared and the plugin list collapsed.
                        ImageVariable.Source = filename;
                        TriggerTime = 0;
                        ExpoertVM.FileName = "";
                        IsPluginListExpanded = false;
                    }
                    else
                    {
                        FilterStudio.AlertWindow win = new FilterStudio.AlertWindow(Application.Current.MainWindow, FilterStudio.Properties.Resources.Alert_IlligalSourceFile, Properties.Resources.Header_Error + filename);
                        // Show rather than ShowDialog, so the alert does not block the main
                        // window. Only CommonException is caught; any other exception from
                        // validation reaches the caller.
                        win.Show();
                    }
                }
                catch (CommonException ex)
                {
                    FilterStudio.AlertWindow win = new FilterStudio.AlertWindow(Application.Current.MainWindow, FilterStudio.Properties.Resources.Alert_IlligalSourceFile, ex.ToString());
                    win.Show();
                }
            }

        }

        public ICommand MediaCueingCommand
        {
            get
            {
                if (_mediaCueingCommand == null)
                {
                    _mediaCueingCommand = new DelegateCommand(MediaCueing);
                }
                return _mediaCueingCommand;
            }
        }
        DelegateCommand _mediaCueingCommand;

        /// <summary>
        /// 先頭に戻るボタン
        /// </summary>
        public void MediaCueing()
        {
            // The position is rewound first and playback stopped afterwards, the same order used
            // when preview reaches its end.
            TriggerTime = 0;

            DoStop();
        }

        #region プレビュー再生制御
        public ICommand MediaPlayCommand
        {
            get
            {
                if (_mediaPlayCommand == null)
                {
                    _mediaPlayCommand = new DelegateCommand(PlayVideo);
                }
                return _mediaPlayCommand;
            }
        }
        DelegateCommand _mediaPlayCommand;

        public ICommand MediaPauseCommand
        {
            get
            {
                if (_mediaPauseCommand == null)
                {
                    _mediaPauseCommand = new DelegateCommand(PauseVideo);
                }
                return _mediaPauseCommand;
            }
        }
        DelegateCommand _mediaPauseCommand;
        #endregion

        #endregion

        #region 補正アクション
        public ICommand HorizontalPanResetCommand
        {
            get
            {
                if (_horizontalPanResetCommand == null)
                {
                    _horizontalPanResetCommand = new DelegateCommand(HorizontalPanReset);
                }
                return _horizontalPanResetCommand;
            }
        }
        DelegateCommand _horizontalPanResetCommand;


        private void HorizontalPanReset()
        {
            if (ImageVariable != null)
            {
                // Only the horizontal offset is zeroed; the vertical offset is kept.
                Point vec = new Point(0, ImageVariable.BaseImageTranslate.Y);
                ImageVariable.BaseImageTranslate = vec;
            }
        }

        public ICommand VertivalPanResetCommand
        {
            get
            {
                if (_verticalPanResetCommand == null)
                {
                    _verticalPanResetCommand = new DelegateCommand(VertivalPanReset);
                }
                return _verticalPanResetCommand;
            }
        }
        DelegateCommand _verticalPanResetCommand;


        private void VertivalPanReset()
        {
            if (ImageVariable != null)
            {
                // Only the vertical offset is zeroed; the horizontal offset is kept.
                Point vec = new Point(ImageVariable.BaseImageTranslate.X, 0);
                ImageVariable.BaseImageTranslate = vec;
            }
        }

        public ICommand ZoomResetCommand
        {
            get
            {
                if (_zoomResetCommand == null)
                {
                    _zoomResetCommand = new DelegateCommand(ZoomReset);
                }
                return _zoomResetCommand;
            }
        }
        DelegateCommand _zoomResetCommand;

        private void ZoomReset()
        {
            if (ImageVariable != null)
            {
                // Scale 1 and rotation 0 are the same values InitializeEffect gives a fresh image.
                ImageVariable.BaseImageScale = 1;
            }
        }

        public ICommand RotateResetCommand
        {
            get
            {
                if (_rotateResetCommand == null)
                {
                    _rotateResetCommand = new DelegateCommand(RotateReset);
                }
                return _rotateResetCommand;
            }
        }
        DelegateCommand _rotateResetCommand;

        private void RotateReset()
        {
            if (ImageVariable != null)
            {
                ImageVariable.BaseImageRotate = 0;
            }
        }

        #endregion


        public ICommand DropSourceFileCommand
        {
            get
            {
                if (_dropSourceFileCommand == null)
                {
                    _dropSourceFileCommand = new DelegateCommand(DropSourceFile);
                }
                return _dropSourceFileCommand;
            }
        }

        DelegateCommand _dropSourceFileCommand;
        public void DropSourceFile()    // 画像か動画が対象
        {
            // Drops are ignored while SerialNumber is negative, that is before a key or trial has
            // been accepted, and when no drag data was stored.
            if (DropArgs == null || SerialNumber < 0) return;

            String[] data = DropArgs.Data.GetData(DataFormats.FileDrop) as String[];
            if (data != null && data.Length > 0)
            {
                // Only the first dropped file is used; DropArgs is cleared straight away so the
                // same drag is not handled twice.
                String file = data[0];
                DropArgs = null;
                try
                {
                    if (System.IO.Path.HasExtension(file))
                    {
                        var ext = System.IO.Path.GetExtension(file);
                        // A file with the project extension, compared case-insensitively, is
                        // opened as saved parameters through ImportFile instead of as a source
                        // image.
                        if (String.Compare("."+Properties.Resources.ProjectFileExt, ext, true) == 0)
                        {
                            ImportFile(file);
                            return;
                        }
                    }

                    bool result = ImageValidator.IsValid(file);
                    if (result)
                    {
                        ImageVariable.Source = file;
                        TriggerTime = 0;
                    }
                    else
                    {
                        FilterStudio.AlertWindow win = new FilterStudio.AlertWindow(Application.Current.MainWindow, FilterStudio.Properties.Resources.Alert_IlligalDropFile, Properties.Resources.Header_Error + file);
                        win.Show();
                    }
                }
                catch(CommonException ex)
                {
                    FilterStudio.AlertWindow win = new FilterStudio.AlertWindow(Application.Current.MainWindow, FilterStudio.Properties.Resources.Alert_IlligalDropFile, ex.ToString());
                    win.Show();
                }
            }
        }


        #region バージョン・広告取得

        /// <summary>
        /// The worker runs WorkerDoWork at most once, started by the constructor, and Dispose
        /// releases it; the timer rotates the notices once CheckCurrentVersion starts it.
        /// </summary>
        private BackgroundWorker worker = new BackgroundWorker();
        private DispatcherTimer dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal);

        /// <summary>
        /// Loads the version-check XML from the resource address, or the test address when
        /// IsInfoTest is set, and hands it to CheckCurrentVersion. Every exception is only written
        /// to the console, so a missing network or a bad document leaves the notices and version
        /// text empty.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            XmlReader xrTemp = null;
            try
            {
                String versioncheckeurl = Properties.Resources.VersionCheck_URL;
                if (IsInfoTest)
                {
                    versioncheckeurl = Properties.Resources.VersionCheck_URL_TEST;
                }
                xrTemp = XmlReader.Create(versioncheckeurl);
                XDocument xdoc = XDocument.Load(xrTemp);
                CheckCurrentVersion(xdoc);
            }
            catch (WebException wex)
            {
                // ネットワークが落ちている等
                Console.WriteLine(wex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (xrTemp != null)
                {
                    // The reader is closed in finally whether loading succeeded or not.
                    xrTemp.Close();
                }
            }
        }

        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Reads three optional parts of the document: every Message element with a Text attribute
        /// becomes a WebInfo notice, an Advertise element supplies the banner text and purchase
        /// link, and a RecentVersion element is compared with the running version. Each section
        /// catches only CommonException, so any other error ends the method and reaches
        /// WorkerDoWork's handler.
        /// </summary>
        private void CheckCurrentVersion(XDocument xdoc)
        {

            if (xdoc == null) return;

            var q = from el in xdoc.Root.Elements("Message") select el;

            // 広告抽出
            try
            {
                foreach (var e in q)
                {
                    var FC_Text = e.Attribute("Text");
                    var FC_Url = e.Attribute("Url");
                    if (FC_Text != null)
                    {
                        WebInfo body = new WebInfo();
                        body.MessageText = FC_Text.Value;
                        if (FC_Url != null)
                        {
                            body.UrlText = FC_Url.Value;
                        }
                        WebInfoCollection.Add(body);
                    }
                }

                // The first notice is shown at once; the timer is started only when at least one
                // notice was found, and then advances every minute.
                WebInfo setted = WebInfoCollection.FirstOrDefault<WebInfo>();
                if (setted != null)
                {
                    this.CurrentInfo = setted;
                    dispatcherTimer.Interval = new TimeSpan(0, 1, 0);// 1分ごとに切り替わる
                    dispatcherTimer.Tick += dispatcherTimer_Tick;
                    dispatcherTimer.Start();
                }
            }
            catch (CommonException ex)
            {
                Console.WriteLine(ex.Message);
            }

            // 幅広告
            try
            {
                var se = xdoc.Root.Element("Advertise");
                if (se != null)
                {
                    var FC_Text = se.Attribute("Text");
                    var FC_Url = se.Attribute("Url");
                    if (FC_Text != null)
                    {
                        AdvertiseText = FC_Text.Value;
                    }
                    if (FC_Url != null)
                    {
                        PurchaseURL = FC_Url.Value;
                    }
                }
            }
            catch (CommonException ex)
            {
                Console.WriteLine(ex.Message);
            }

            // バージョン更新案内
            try
            {
                var se = xdoc.Root.Element("RecentVersion");
                if (se != null)
                {
                    var FC_Major = se.Attribute("Major");
                    var FC_Minor = se.Attribute("Minor");
                    var FC_Url = se.Attribute("Url");
                    // Without both version attributes the method returns; this is the last
                    // section, so nothing else is skipped.
                    if (FC_Major == null || FC_Minor == null) return;
                    // 現在のビルド番号取得
                    string[] buildname = System.Windows.Forms.Application.ProductVersion.Split('.');
                    // The running version's first two dot-separated parts are taken as major and
                    // minor and parsed with the invariant culture.
                    int cmajor = int.Parse(buildname[0], System.Globalization.CultureInfo.InvariantCulture);
                    int cminor = int.Parse(buildname[1], System.Globalization.CultureInfo.InvariantCulture);

                    int lmajor = int.Parse(FC_Major.Value, System.Globalization.CultureInfo.InvariantCulture);
                    int lminor = int.Parse(FC_Minor.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // The notice appears only for a newer release: running 2.5 against 2.6 or 3.0
                    // shows it, against 2.5, 2.4 or 1.9 does not. A Url attribute, when present,
                    // replaces UpdateUrlText.
                    if (cmajor > lmajor) return;

                    if ((cmajor == lmajor) && (cminor >= lminor)) return;

                    this.InfoText = Properties.Resources.mess_ExistNewVersion +" (Ver "+FC_Major.Value+"."+FC_Minor.Value+")";

                    if (FC_Url != null)
                    {
                        this.UpdateUrlText = FC_Url.Value;
                    }
                }
            }
            catch (CommonException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Advances to the next notice and wraps around: with 3 notices, index 2 goes to 0.
            // When CurrentInfo is not in the list IndexOf gives -1, so the first notice is chosen.
            int index = WebInfoCollection.IndexOf(CurrentInfo);
            if (WebInfoCollection.Count > 0)
            {
                int next = (index + 1) % (WebInfoCollection.Count);
                CurrentInfo = WebInfoCollection[next];
            }
        }

        #endregion



        public ICommand ScreenCaptureCommand
        {
            get
            {
                if (_screenCaptureCommand == null)
                {
                    _screenCaptureCommand = new DelegateCommand(ScreenCapture);
                }
                return _screenCaptureCommand;
            }
        }
        DelegateCommand _screenCaptureCommand;

        /// <summary>
        /// 出力サイズを決める
        /// </summary>
        private void InitOutputSize(double width,double height)
        {
            // Fits the still's size to the chosen ratio by extending one side. The source ratio
            // keeps both values and 1:1 uses the larger side for both; otherwise 1000 × 500 at
            // 16:9 has ratio 2, above 16/9, so the height grows to 1000 × 9 / 16 = 562.5, stored
            // as 562.
            if (this.OutputAsRate.W_Ratio == 0 || this.OutputAsRate.H_Ratio == 0)
            {
                // 出力スキップ
            }
            else if (this.OutputAsRate.W_Ratio == this.OutputAsRate.H_Ratio)
            {
                // 正方形(一番大きいサイズに)
                width = Math.Max(width, height);
                height = width;
            }
            else if (height > 0)
            {
                double ratio = width / height;
                if (ratio > ((double)this.OutputAsRate.W_Ratio / (double)this.OutputAsRate.H_Ratio))
                {
                    height = width * this.OutputAsRate.H_Ratio / this.OutputAsRate.W_Ratio;
                }
                else
                {
                    width = height * this.OutputAsRate.W_Ratio / this.OutputAsRate.H_Ratio;
                }
            }

            // Results go straight to the backing fields, so neither linked setter recalculates the
            // other dimension and no change is announced here.
            this._outputimagewidth = (uint)width; 
            this._outputimageheight = (uint)height;
        }

        /// <summary>
        /// Stops playback, sizes the output from the source divided by the user's zoom, then opens
        /// the capture dialog with this view model as content; only on confirmation is SaveImage
        /// run and the completion notice shown with OutputFileName.
        /// </summary>
        public void ScreenCapture()
        {
            DoStop();

            if (ImageVariable == null) return;
            if (ImageVariable.SourceWidth <= 0 || ImageVariable.SourceHeight <= 0) return;

            // A zoom of 2 on a 2000 × 1000 source gives 1000 × 500 before the ratio is applied; a
            // zoom of zero or less counts as 1.
            double scale = 1;
            if (ImageVariable.BaseImageScale > 0)
            {
                scale = ImageVariable.BaseImageScale;
            }
            InitOutputSize(ImageVariable.SourceWidth/scale, ImageVariable.SourceHeight/scale);

            var md = new { callbackresult = false };
            // md starts false and is replaced by the callback, so the file is written only when
            // the callback reports Confirmed.
            CaptureImageRequest.Raise(new Confirmation { Content = this }, result => { md = new { callbackresult = result.Confirmed }; });
            if (md.callbackresult)
            {
                SaveImage();

                // 書き出し完了メッセージ
                RenderCompleteWindowRequest.Raise(
                    new Confirmation { Content = this.OutputFileName }, result => { });
            }
        }

        /// <summary>
        /// Writes one still to OutputFileName, doing nothing when no path is set. A canvas view
        /// renders directly at OutputImageWidth × OutputImageHeight; any other FileOutElement is
        /// rendered as it appears on screen at its current size.
        /// </summary>
        public void SaveImage()
        {

            string strpath = this.OutputFileName;

            if (string.IsNullOrEmpty(strpath))
            {
                // 出力場所が指定されていない
                return;
            }

            int dpiX = 96;
            int dpiY = 96;

            try
            {
                // Quality mode is switched on when either side exceeds 1024 and switched off again
                // in the outer finally in every case.
                if (this.OutputImageWidth > 1024 || this.OutputImageHeight > 1024)
                {
                    EngineControler.SetQualityMode(true);    // 高品質出力
                }

                // Trial mode stamps the logo, and effects are forced on for the file regardless of
                // EffectEnable; the outer finally undoes both.
                if (IsTrial) LogoActive(true);
                EffectEnableOperation(true);

                WPFCanvasView canvasview = FileOutElement as WPFCanvasView;
                BitmapSource renderbitmap=null;
                if (canvasview == null)
                {
                    // With both DPI values at 96 the bitmap is exactly the element's ActualWidth ×
                    // ActualHeight in pixels.
                    RenderTargetBitmap rtb = new RenderTargetBitmap((int)(FileOutElement.ActualWidth * 96 / dpiX), (int)(FileOutElement.ActualHeight * 96 / dpiY), dpiX, dpiY, PixelFormats.Pbgra32);
                    rtb.Render(FileOutElement);

                    renderbitmap = rtb;
                }
                else
                {
                    renderbitmap = canvasview.DirectRender((int)this.OutputImageWidth,(int) this.OutputImageHeight);
                }

                if (renderbitmap != null)
                {
                    FileStream outStream = new FileStream(strpath, FileMode.Create);
                    BitmapEncoder bitmapEncoder=null;
                    try
                    {
                        if (OutputImageFormat == ImageFormat.ImageJPEG)
                        {
                            JpegBitmapEncoder encoderJpeg = new JpegBitmapEncoder();
                            bitmapEncoder = encoderJpeg;
                        }
                        else if (OutputImageFormat == ImageFormat.ImagePNG)
                        {
                            PngBitmapEncoder encoderPng = new PngBitmapEncoder();
                            // PNG is written interlaced; JPEG uses the encoder's default settings.
                            encoderPng.Interlace = PngInterlaceOption.On;
                            bitmapEncoder = encoderPng;
                        }
                        bitmapEncoder.Frames.Add(BitmapFrame.Create(renderbitmap));
                        bitmapEncoder.Save(outStream);
                    }
                    finally
                    {
                        outStream.Close();
                        outStream.Dispose();
                        renderbitmap = null;
                    }
                }
                else
                {
                    FilterStudio.AlertWindow win = new FilterStudio.AlertWindow(Application.Current.MainWindow, Properties.Resources.Alert_IlligalRenderTarget, "IlligalRenderTarget");
                    win.ShowDialog();
                }
            }
            finally
            {
                LogoActive(false);
                EngineControler.SetQualityMode(false);
                EffectEnableOperation(EffectEnable);
                GC.Collect();
            }
        }

        #region ムービー出力ボタン
        public ICommand ExportMovieCommand
        {
            get
            {
                if (_exportMovieCommand == null)
                {
                    _exportMovieCommand = new DelegateCommand(ExpotMovie);
                }
                return _exportMovieCommand;
            }
        }
        DelegateCommand _exportMovieCommand;

        /// <summary>
        /// Stops playback, proposes the resource prefix plus the source file name without extension
        /// as the export name, and resets the dialog's resolution list with the size
        /// CalcOutputCanvasSizeSource gives; MovieOutput runs only on confirmation.
        /// </summary>
        public void ExpotMovie()
        {

            DoStop();

            // ImageVariable.Source is read without a null check, so this needs Initialize to have
            // run.
            ExpoertVM.FileName = FilterStudio.Properties.Resources.ExportHeadStr + System.IO.Path.GetFileNameWithoutExtension(ImageVariable.Source);//デフォルトファイル名を設定
            ExpoertVM.ResetOutputResolutionName(this.CalcOutputCanvasSizeSource());

            var md = new { callbackresult = false };
            MovieExportRequest.Raise(new Confirmation { Content = ExpoertVM }, result => { md = new { callbackresult = result.Confirmed };});
            if (md.callbackresult)
            {
                MovieOutput();
            }
        }

        /// <summary>
        /// Prepares and starts a movie export. It needs a loaded source and a file name, copies the
        /// settings from ExpoertVM, sets format-specific bitrate and resolution, then sets logo,
        /// animations and effects for output before MyStatus switches to MAKE_VIDEO.
        /// OnEndOutputHandler or ExportCancel undo the output-only changes.
        /// </summary>
        public void MovieOutput()
        {
            if (ImageVariable == null) return;
            if (ImageVariable.SourceWidth <= 0 || ImageVariable.SourceHeight <= 0) return;
            if (this.ExpoertVM.FileName == null) return;

            DoStop();

            OutputFileName = ExpoertVM.FileName;
            OutputMovieFormat = ExpoertVM.Format;

            // ExtendValue is cleared so values from an earlier export, such as AVIDURATION, do not
            // carry over.
            this.ExtendValue.Clear();
            // Frame rates are in hundredths of a frame per second, so 3000 is 30 fps;
            // OutputFramerateSetting may replace this default.
            OutputFramerate = 3000;
            OutputAudioSamples = 48000;
            OutputAudioBitrate = 12000;

            OutputSetting();

            if (IsTrial) LogoActive(true);
            ActiveEditAnimation(false);
            EffectEnableOperation(true);
            MyStatus = PlayStatus.MAKE_VIDEO;
        }
        #endregion

        private void OutputSetting()
        {
            // WMV and H.264 get their bitrate settings; AVI M-JPEG only records the duration in
            // ExtendValue and leaves the bitrate as it was; any other format falls back to the
            // H.264 settings. The resolution is set afterwards for every format.
            switch (OutputMovieFormat)
            {
                case MovieFormat.CONF_WMF_WMV:
                    WMVSetting();
                    break;
                case MovieFormat.CONF_MPEG4_H264:
                    H264Setting();
                    break;
                case MovieFormat.CONF_AVI_M_JPEG:
                    this.ExtendValue["AVIDURATION"] = new EncodeExtendParamValue(this.Duration);
                    break;
                default:
                    H264Setting();
                    break;
            }
            ResolutionSetting();
        }

        /// <summary>
        /// Picks an output rate near the source rate times the pitch, in hundredths of fps. Above
        /// 30 fps only 29.97 or 30 can be chosen, by which one divides the desired rate more nearly
        /// into a whole number; up to 30 fps the nearest table entry wins, except that an entry
        /// more than 0.01 fps below the desired rate is not allowed.
        /// </summary>
        private void OutputFramerateSetting()
        {
            // ターゲットフレームレート
            double[] targetframelatearray = new double[] {
                2400,   // 23.976
                2500,   // 25
                2997,   // 29.97
                3000	// 30
            };

            // Multiplying by 100 converts to the table's units: 29.97 fps at pitch 1 gives 2997,
            // and at pitch 2 gives 5994.
            double desiredframelate = ImageVariable.SourceFramerate * ImageVariable.Pitch * 100;
            // A zero result, from an unknown source rate or a zero pitch, keeps the default 3000.
            if (desiredframelate == 0) return;

            double mindef = 9999;
            double setframelate = 0;

            if (desiredframelate > 3000)     // 最低値以外はこの方法で。
            {
                double n1 = desiredframelate / (double)2997;
                double n2 = desiredframelate / (double)3000;

                //小数点以下の値だけ抜き出す。
                n1 = (double)0.5 - Math.Abs((n1 - Math.Floor(n1)) - (double)0.5);
                // n1 and n2 are each quotient's distance from the nearest whole number. For 5994:
                // 5994 / 2997 = 2.0 gives 0 and 5994 / 3000 = 1.998 gives 0.002, so 2997 is
                // chosen; for 6000 the 3000 distance is 0, n1 is not smaller, setframelate stays 0
                // and the default 3000 is kept.
                n2 = (double)0.5 - Math.Abs((n2 - Math.Floor(n2)) - (double)0.5);

                if (n1 < n2) setframelate = 2997;
            }
            else
            {
                // 似ている値を後で探す
                foreach (var vframelate in targetframelatearray)
                {
                    // Examples: 2400 matches the table exactly; 2000 takes 2400, the nearest entry
                    // above; 2450 skips 2400, which is 50 below, and takes 2500; 3000 skips every
                    // lower entry and takes 3000.
                    var ftarget = (double)vframelate;
                    var diff = Math.Abs(desiredframelate - ftarget);
                    if (mindef > diff)
                    {
                        if (diff > 1)   // 差が 0.01fps以上だったら...
                        {
                            if (ftarget <= desiredframelate) // 落ちる側は不可
                            {
                                continue;
                            }
                        }
                        setframelate = ftarget;
                        mindef = diff;
                    }
                }
            }

            if (setframelate == 0) return;
            OutputFramerate = (long)setframelate;
        }

        /// <summary>
        /// Each named resolution fixes the output height and derives the width from the current
        /// canvas proportions; Source, custom and unset use the source-based size. The frame rate
        /// is chosen after the size in every case.
        /// </summary>
        private void ResolutionSetting()
        {
            switch (ExpoertVM.Resolution)
            {
                case OutputResolution.QVGA:        // 320 x 240
                    AutoFitDependHeight(240); // CanvasWidthは自動的に算出される
                    OutputFramerateSetting();
                    break;
                case OutputResolution.VGA:			// 640 x 480
                    AutoFitDependHeight(480); // CanvasWidthは自動的に算出される
                    OutputFramerateSetting();
                    break;
                case OutputResolution._720P:		// 1280 x 720
                    AutoFitDependHeight(720); // CanvasWidthは自動的に算出される
                    OutputFramerateSetting();
                    break;
                case OutputResolution._1080P:		// 1920 x 1080
                    AutoFitDependHeight(1080);// CanvasWidthは自動的に算出される
                    OutputFramerateSetting();
                    break;
                case OutputResolution.Source:	// 素材ファイルと同じ
                    SetVideoCanvasSizeSource();
                    OutputFramerateSetting();
                    break;
                case OutputResolution.None:
                case OutputResolution.カスタム:
                default:
                    SetVideoCanvasSizeSource();
                    OutputFramerateSetting();
                    break;
            }
        }

        /// <summary>
        /// WMVの出力ファイルの情報を保持
        /// </summary>
        private void WMVSetting()
        {
            // WMV bitrates in bits per second: 256 × 1024 × 8 = 2,097,152 for high compression,
            // 8,388,608 for middle, unset or custom, and 16,777,216 for low compression.
            switch (ExpoertVM.VideoRate) {
                case OutputVideoRate.HighCompress:
                    OutputBitrate = 256 * 1024 * 8;
                    break;
                case OutputVideoRate.MiddleCompress:
                    OutputBitrate = 1024 * 1024 * 8;
                    break;
                case OutputVideoRate.LowCompress:
                    OutputBitrate = 2 * 1024 * 1024 * 8;
                    break;
                case OutputVideoRate.None:
                case OutputVideoRate.カスタム:
                default:
                    OutputBitrate = 1024 * 1024 * 8;
                    break;
            }
        }

        /// <summary>
        /// H264の出力ファイルの情報を保持
        /// </summary>
        private void H264Setting()
        {
            // H.264 gets a fixed bitrate of 16,777,216, that is 2 × 1024 × 1024 × 8, and the
            // compression choice is expressed only through OutputQualityRate.
            OutputBitrate = 16777216;

            switch (ExpoertVM.VideoRate)
            {
                case OutputVideoRate.HighCompress:
                    OutputQualityRate = 0.5f; // 圧縮率高い
                    break;
                case OutputVideoRate.MiddleCompress:
                    OutputQualityRate = 0.75f;
                    break;
                case OutputVideoRate.LowCompress:
                    OutputQualityRate = 1f;
                    break;
                case OutputVideoRate.None:
                case OutputVideoRate.カスタム:
                default:
                    OutputQualityRate = 0.75f;
                    break;
            }
        }

        /// <summary>
        /// Rounds the width up to a multiple of 8 and the height up to an even number: 1918 × 1079
        /// becomes 1920 × 1080. For a 1:1 ratio the height is then set equal to the rounded width.
        /// </summary>
        private Size AlignOutputSize(int width, int height)
        {
            int outwidth = ((width + 7) / 8) * 8;
            int outheight = ((height + 1) / 2) * 2;

            if (this.OutputAsRate.W_Ratio != 0 && this.OutputAsRate.H_Ratio != 0)
            {
                if (this.OutputAsRate.W_Ratio == this.OutputAsRate.H_Ratio)
                {
                    outheight = outwidth;
                }
            }

            return new Size(outwidth,outheight);
        }

        /// <summary>
        /// HDTV仕様での上限内に収める
        /// </summary>
        private Size OutputRangeCap(int width, int height)
        {
            // Scales down to the format's limit while keeping proportions: 1920 × 1080 for H.264,
            // 4096 × 2160 for other formats. Both checks use the original w and h, so 3840 × 2160
            // for H.264 becomes 1920 × 1080, and 5000 × 2000 for another format becomes 4096 ×
            // 1638. A zero side is returned unchanged.
            if (width != 0 && height != 0)
            {

                double w = (double)width;
                double h = (double)height;
                if (this.OutputMovieFormat == MovieFormat.CONF_MPEG4_H264)
                {
                    if (height > 1080) // 1080pを超える？
                    {
                        width = (int)(1080 * w / h);
                        height = 1080;
                    }
                    if (width > 1920) // 1080pを超える？
                    {
                        height = (int)(1920 * h / w);
                        width = 1920;
                    }
                }
                else
                {
                    if (height > 2160) // 2160pを超える？ UHD
                    {
                        width = (int)(2160 * w / h);
                        height = 2160;
                    }
                    if (width > 4096) // DCI 4Kを超える？
                    {
                        height = (int)(4096 * h / w);
                        width = 4096;
                    }
                }
            }

            return new Size(width,height);
        }

        /// <summary>
        /// 指定のサイズに合わせた比率で整数化する
        /// </summary>
        private void AutoFitDependHeight(int height)
        {
            // 比のまま変更するか？
            int width = ((int)((height * CanvasWidth) / CanvasHeight));

            // 比のまま変更した場合のチェック
            var r = OutputRangeCap(width, height);
            // For a 1024 × 576 canvas and height 720 the width is 720 × 1024 / 576 = 1280; capping
            // and alignment leave 1280 × 720, which becomes the canvas size.
            r = AlignOutputSize((int)r.Width, (int)r.Height);
            CanvasHeight = r.Height;
            CanvasWidth = r.Width;
        }

        /// <summary>
        /// Source-resolution output size with the chosen ratio applied by trimming the longer side:
        /// 1920 × 1080 at 4:3 becomes 1440 × 1080, and 1000 × 1000 at 16:9 becomes 1000 × 562. 1:1
        /// uses the larger side for both, and the source ratio keeps the source size; the format
        /// cap and alignment are applied last.
        /// </summary>
        private Size CalcOutputCanvasSizeSource()
        {
            double w = ImageVariable.SourceWidth;
            double h = ImageVariable.SourceHeight;
            double ratio;
            if (this.OutputAsRate.W_Ratio != 0 && this.OutputAsRate.H_Ratio != 0)
            {
                if (this.OutputAsRate.W_Ratio == this.OutputAsRate.H_Ratio)
                {
                    // 正方形
                    w = Math.Max(w, h);
                    h = w;
                }
                else if (h > 0)
                {
                    ratio = w / h;
                    if (ratio > ((double)this.OutputAsRate.W_Ratio / (double)this.OutputAsRate.H_Ratio))
                    {
                        w = h * this.OutputAsRate.W_Ratio / this.OutputAsRate.H_Ratio;
                    }
                    else
                    {
                        h = w * this.OutputAsRate.H_Ratio / this.OutputAsRate.W_Ratio;
                    }
                }
            }

            Size newsize = OutputRangeCap((int)w, (int)h);
            newsize = AlignOutputSize((int)newsize.Width, (int)newsize.Height);
            return newsize;
        }


        /// <summary>
        /// 真の画像サイズに変更する
        /// </summary>
        private void SetVideoCanvasSizeSource()
        {
            // The canvas takes the source-based output size, so the export renders at that
            // resolution.
            Size newsize = CalcOutputCanvasSizeSource();
            CanvasHeight = newsize.Height;
            CanvasWidth = newsize.Width;
        }

        public ICommand MovieSettingCommand
        {
            get
            {
                if (movieSettingCommand == null)
                {
                    movieSettingCommand = new DelegateCommand(MovieSetting);
                }
                return movieSettingCommand;
            }
        }
        DelegateCommand movieSettingCommand;

        /// <summary>
        /// The settings dialog works on a separate MovieSettingViewModel filled from this one;
        /// values are written back only on confirmation, and the dialog view model is disposed
        /// either way.
        /// </summary>
        private void MovieSetting()
        {
            DoStop();
            MovieSettingViewModel d = new MovieSettingViewModel();
            try
            {
                d.SetTargetValue(this);
                var md = new { callbackresult = false };
                MovieSettingRequest.Raise(new Confirmation { Content = d }, result => { md = new { callbackresult = result.Confirmed }; });
                if (md.callbackresult)
                {
                    d.WriteBack(this);
                }
            }
            finally
            {
                d.Dispose();
            }
        }

        public ICommand SoundSettingCommand
        {
            get
            {
                if (soundSettingCommand == null)
                {
                    soundSettingCommand = new DelegateCommand(SoundSetting);
                }
                return soundSettingCommand;
            }
        }
        DelegateCommand soundSettingCommand;

        private void SoundSetting()
        {
            DoStop();
            // Works like MovieSetting, except that the dialog view model is created by type name
            // through CreateViewModelObject; values are written back only on confirmation.
            var d = CreateViewModelObject(typeof(SoundSettingViewModel).Name) as SoundSettingViewModel;
            d.SetTargetValue(this);

            var md = new { callbackresult = false };
            SoundSettingRequest.Raise(new Confirmation { Content = d }, result => { md = new { callbackresult = result.Confirmed }; });
            if (md.callbackresult)
            {
                d.WriteBack(this);
            }
        }

        #region パラメータファイル操作
        public ICommand OutputParamCommand
        {
            get
            {
                if (outputParamCommand == null)
                {
                    outputParamCommand = new DelegateCommand(OutputParam);
                }
                return outputParamCommand;
            }
        }
        DelegateCommand outputParamCommand;

        /// <summary>
        /// A confirmed save dialog remembers the chosen path, so later overwrite-saves reuse it
        /// without asking.
        /// </summary>
        private void OutputParam()
        {
            DoStop();
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".xff";
            sfd.Filter = Properties.Resources.ParamFileFilter;
            if (sfd.ShowDialog().Value)
            {
                ParamSaveFileName = sfd.FileName;
                OutputParamFile();
            }
        }
        public ICommand OutputParamOverWriteCommand
        {
            get
            {
                if (outputParamOverWriteCommand == null)
                {
                    outputParamOverWriteCommand = new DelegateCommand(OutputParamOverWrite);
                }
                return outputParamOverWriteCommand;
            }
        }
        DelegateCommand outputParamOverWriteCommand;

        /// <summary>
        /// Overwrite-save asks for a path only when none has been chosen or loaded yet.
        /// </summary>
        private void OutputParamOverWrite()
        {
            DoStop();
            if (String.IsNullOrEmpty(ParamSaveFileName))
            {
                OutputParam();
            }
            else {
                OutputParamFile();
            }
        }

        /// <summary>
        /// SaveDataStorage exports this view model's state to ParamSaveFileName and is disposed
        /// even when the export throws.
        /// </summary>
        private void OutputParamFile()
        {
            var param = new SaveDataStorage();
            try
            {
                param.Export(ParamSaveFileName, this);
            }
            finally
            {
                param.Dispose();
            }
        }

        public ICommand ImportParamCommand
        {
            get
            {
                if (importParamCommand == null)
                {
                    importParamCommand = new DelegateCommand(ImportParam);
                }
                return importParamCommand;
            }
        }
        DelegateCommand importParamCommand;

        private void ImportParam()
        {
            DoStop();
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Properties.Resources.ParamFileFilter;
            if (dlg.ShowDialog() == true)
            {
                ImportFile(dlg.FileName);
            }
        }

        public void ImportFile(string filename)
        {
            // Refused while no key or trial has been accepted. The path of a file that was read is
            // kept so that overwrite-save writes back to the same file.
            if (SerialNumber < 0) return;
            var param = new SaveDataStorage();
            try
            {
                // A failed import returns before the path is remembered, so overwrite-save keeps
                // targeting the previous file.
                if (!param.Import(filename, this)) return;
                ParamSaveFileName = filename;
                TriggerTime = 0; // プレビュー表示準備
            }
            finally
            {
                param.Dispose();
            }
        }
        #endregion

        #region 新規作成

        public ICommand CreateNewCommand
        {
            get
            {
                if (createNewCommand == null)
                {
                    createNewCommand = new DelegateCommand(CreateNew);
                }
                return createNewCommand;
            }
        }
        DelegateCommand createNewCommand;

        /// <summary>
        /// Starts a fresh project: ResetParam detaches from the current image variable, the main
        /// resource is attached again, and Initialize rebuilds the scene references and tabs. The
        /// order matters, since Initialize subscribes the handlers that ResetParam removes.
        /// </summary>
        private void CreateNew()
        {
            ResetParam();
            AttachResource(FilterStudio.Properties.Resources.MainViewResource);
            Initialize();
        }
        #endregion

        /// <summary>
        /// The command wraps ExportCancel and drops its result.
        /// </summary>
        public ICommand ExportCancelCommand
        {
            get
            {
                if (_exportCancelCommand == null)
                {
                    _exportCancelCommand = new DelegateCommand(() => { ExportCancelCallback(); });
                }
                return _exportCancelCommand;
            }
        }
        DelegateCommand _exportCancelCommand;

        private void ExportCancelCallback()
        {
            ExportCancel();
        }
        /// <summary>
        /// Returns false only when an export is running and the user declines to cancel it;
        /// otherwise true, after stopping the export and undoing its output-only settings when the
        /// cancel was confirmed.
        /// </summary>
        public bool ExportCancel()
        {
            bool ret = true;
            // 書き出し中なら
            if (MyStatus == PlayStatus.MAKE_VIDEO)
            {
                var d = new { callbackresult = false };
                ExportCancelRequest.Raise(new Confirmation { 
                    Content = this
                }, result => { d = new { callbackresult = result.Confirmed }; });
                if (d.callbackresult)
                {
                    DoStop();

                    ActiveEditAnimation(true);
                    EffectEnableOperation(EffectEnable);
                    LogoActive(false);
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        #region ウインドウ表示
        public ICommand AboutBoxCommand
        {
            get
            {
                if (_aboutBoxCommand == null)
                {
                    _aboutBoxCommand = new DelegateCommand(ShowAboutBox);
                }
                return _aboutBoxCommand;
            }
        }
        DelegateCommand _aboutBoxCommand;

        /// <summary>
        /// Playback is stopped before the about box opens.
        /// </summary>
        private void ShowAboutBox()
        {
            DoStop();

            AboutBoxRequest.Raise(new Confirmation { 
                Content = this
            }, result => { });
        }
        #endregion


        public ICommand JumpNextKeyCommand
        {
            get
            {
                if (_jumpNextKeyCommand == null)
                {
                    _jumpNextKeyCommand = new DelegateCommand(JumpNextKey);
                }
                return _jumpNextKeyCommand;
            }
        }
        DelegateCommand _jumpNextKeyCommand;

        /// <summary>
        /// Key-frame navigation and editing stop playback first and then act on the selected tab;
        /// without a selection only the stop happens.
        /// </summary>
        public void JumpNextKey()
        {
            DoStop();
            if (this.SelectedEffectTip != null)
            {
                SelectedEffectTip.JumpNextKey();
            }
        }

        public ICommand JumpPrevKeyCommand
        {
            get
            {
                if (_jumpPrevKeyCommand == null)
                {
                    _jumpPrevKeyCommand = new DelegateCommand(JumpPrevKey);
                }
                return _jumpPrevKeyCommand;
            }
        }
        DelegateCommand _jumpPrevKeyCommand;

        public void JumpPrevKey()
        {
            DoStop();
            if (this.SelectedEffectTip != null)
            {
                this.SelectedEffectTip.JumpPrevKey();
            }
        }

        public ICommand AddKeyframeCommand
        {
            get
            {
                if (_addKeyFrameCommand == null)
                {
                    _addKeyFrameCommand = new DelegateCommand(StateMarking);
                }
                return _addKeyFrameCommand;
            }
        }
        DelegateCommand _addKeyFrameCommand;
        public void StateMarking()
        {
            DoStop();

            if (this.SelectedEffectTip != null)
            {
                this.SelectedEffectTip.StateMarking();
            }
        }
        public ICommand DelKeyframeCommand
        {
            get
            {
                if (_delKeyFrameCommand == null)
                {
                    _delKeyFrameCommand = new DelegateCommand(DeleteMark);
                }
                return _delKeyFrameCommand;
            }
        }
        DelegateCommand _delKeyFrameCommand;
        public void DeleteMark()
        {
            DoStop();

            if (this.SelectedEffectTip != null)
            {
                this.SelectedEffectTip.DeleteMark();
            }
        }

        #region プラグインリスト操作
        public ICommand AttachPluginCommand
        {
            get
            {
                if (_attachPluginCommand == null)
                {
                    _attachPluginCommand = new DelegateCommand(AttachSelectedPlugin);
                }
                return _attachPluginCommand;
            }
        }
        DelegateCommand _attachPluginCommand;

        public void AttachSelectedPlugin()
        {
            if (SelectedPlugin == null) return;
            AttachPlugin(SelectedPlugin);

            // プリセットリストの選択状態を解除
            UnselectPresetListBox();
        }

        /// <summary>
        /// Stops playback, then appends a tab for the plugin and selects it through AddPlugin; a
        /// plugin whose tab cannot be built adds nothing, but the preset list is still unselected.
        /// </summary>
        public void AttachPlugin(PluginViewModel pluginVM)
        {
            DoStop();

            if (pluginVM == null) return;
            AddPlugin(pluginVM);

            // プリセットリストの選択状態を解除
            UnselectPresetListBox();
        }

        public ICommand ViewPluginWebHelpCommand
        {
            get
            {
                if (_viewPluginWebHelpCommand == null)
                {
                    _viewPluginWebHelpCommand = new DelegateCommand(ViewPluginWebHelp);
                }
                return _viewPluginWebHelpCommand;
            }
        }
        DelegateCommand _viewPluginWebHelpCommand;

        /// <summary>
        /// Opens the selected tab's help page, built from resource address parts plus the tab's
        /// HtmlHelp, with the system's default handler through Process.Start; nothing happens
        /// unless a tab is selected and it has a ResourceKey.
        /// </summary>
        public void ViewPluginWebHelp()
        {
            if (SelectedEffectTip != null && !string.IsNullOrEmpty(SelectedEffectTip.ResourceKey))
            {
                var k = FilterStudio.Properties.Resources.feelfilter_URL + FilterStudio.Properties.Resources.HelpFolder + SelectedEffectTip.HtmlHelp;
                System.Diagnostics.Process.Start(k);
            }
        }
        #endregion

        #region プリセットリスト操作

        public ICommand PresetSetCommand
        {
            get
            {
                if (_presetSetCommand == null)
                {
                    _presetSetCommand = new DelegateCommand(PresetSet);
                }
                return _presetSetCommand;
            }
        }
        DelegateCommand _presetSetCommand;

        /// <summary>
        /// Replaces all tabs with the selected style. Unsaved changes need confirmation, and a
        /// refusal clears both list selections and returns. Otherwise the tabs are reset to the
        /// layout tab, one tab is added per style entry with a known plugin, the style becomes
        /// AttachedPreset, the first tab is selected and the level is set to the midpoint.
        /// </summary>
        public void PresetSet()
        {
            DoStop();

            if (this.SelectedStyle == null) return;

            if (IsModified)
            {
                var r = new { callbackresult = false };
                ConfirmStyleResetRequest.Raise(new Confirmation { 
                    Content = this
                }, result => { r = new { callbackresult = result.Confirmed }; });
                if (!r.callbackresult)
                {
                    SelectedUserStyle = null;
                    SelectedPresetStyle = null;
                    return;
                }
            }

            InitializeEffect();
            PluginViewModel plugin;
            foreach (var item in SelectedStyle.Effects)
            {
                plugin = SearchPlugin(item.Target);
                if (plugin != null)
                {
                    AddEffect(plugin, item);
                }
            }

            this.AttachedPreset = this.SelectedStyle;
            
            if (this.EffectTips.Count != 0)
            {
                this.SelectedEffectTip = EffectTips[0];
            }

            PresetLevel = 0.5;
            // Cleared last because every tab added above marked the project modified through the
            // collection handler.
            IsModified = false;
        }

        public ICommand ResetPresetCommand
        {
            get
            {
                if (_resetPresetCommand == null)
                {
                    _resetPresetCommand = new DelegateCommand(ResetPreset);
                }
                return _resetPresetCommand;
            }
        }
        DelegateCommand _resetPresetCommand;

        /// <summary>
        /// Leaves only a fresh layout tab and forgets the attached preset, so later level changes
        /// do nothing.
        /// </summary>
        public void ResetPreset()
        {
            DoStop();

            this.InitializeEffect();
            this.AttachedPreset = null;

            // プリセットリストの選択状態を解除
            UnselectPresetListBox();
        }

        public ICommand SetDefaultValueCommand
        {
            get
            {
                if (_setDefaultValueCommand == null)
                {
                    _setDefaultValueCommand = new DelegateCommand(SetDefaultValue);
                }
                return _setDefaultValueCommand;
            }
        }
        DelegateCommand _setDefaultValueCommand;


        /// <summary>
        /// Reassigning 0.5 reapplies the midpoint values to the attached preset's tabs, even when
        /// the level is already 0.5.
        /// </summary>
        public void SetDefaultValue()
        {
            DoStop();

            PresetLevel = 0.5;

        }

        /// <summary>
        /// Returns the first plugin whose UniqueName equals name exactly, or null when there is
        /// none.
        /// </summary>
        protected PluginViewModel SearchPlugin(string name)
        {
            foreach (var plugin in this.PluginList)
            {
                if (plugin.UniqueName == name) return plugin;
            }
            return null;
        }

        public ICommand AppendPresetCommand
        {
            get
            {
                if (_appendpresetcommand == null)
                {
                    _appendpresetcommand = new DelegateCommand(AppendPreset);
                }
                return _appendpresetcommand;
            }
        }
        DelegateCommand _appendpresetcommand;

        /// <summary>
        /// プリセット情報の追加
        /// 
        /// 現在のインスタンスをプリセットに追加する。
        /// 
        /// PresetViewModelを作る
        /// PresetEffectを作る
        /// </summary>
        public void AppendPreset()
        {
            // Saves the current tabs as a new user style. After the name dialog is confirmed,
            // every defined attribute of every effect in each plugin tab becomes a PresetValue;
            // the layout tab has no TargetEffect and is skipped. The style then gets view models,
            // joins the user list and the persisted list, is written out, and is selected.
            EffectPresetViewModel preset = new EffectPresetViewModel();
            preset.Name = "ユーザースタイル";

            var rt = new { callbackresult = false };
            SetUserStyleNameRequest.Raise(new Confirmation { 
                Content = preset
            }, result => { rt = new { callbackresult = result.Confirmed };});

            if (rt.callbackresult == false)
            {
                return;
            }

            try
            {
                // Effects are switched on while the attributes are read and returned to
                // EffectEnable in finally, so the recorded values are read with effects on.
                EffectEnableOperation(true);
                foreach (var item in this.EffectTips)
                {
                    if (string.IsNullOrEmpty(item.TargetEffect)) continue;

                    PresetEffect effect = new PresetEffect();
                    effect.Target = item.TargetEffect;

                    foreach (var vm in item.Effects)
                    {
                        var model = vm.AttachedModel as IBasicModelElement;
                        if (model == null) continue;

                        foreach (var attr in model.Attributes)
                        {
                            if (attr.IsDefined)
                            {
                                var value = new PresetValue();
                                value.Effect = model.Name;
                                value.Target = attr.Name;
                                value.Value = attr.TargetString;

                                effect.Values.Add(value);
                            }
                        }
                    }
                    preset.Effects.Add(effect);
                    IsModified = false;
                }
            }
            finally
            {
                EffectEnableOperation(EffectEnable);
            }


            CreateEffectViewModels(preset);

            // Removal requests raised by the style are handled by App.RemoveUserCustomPreset.
            preset.RemoveItemEvent += App.RemoveUserCustomPreset;
            this.UserPresetList.Add(preset);
            UserCustomPresetAttach.SingletonPresets.Add(preset);
            // Output persists the updated style list; PresetTabIndex is then set to 1 before the
            // new style is selected and scrolled into view.
            UserCustomPresetAttach.Output();
            this.PresetTabIndex = 1;
            this.SelectedUserStyle = preset;

            ScrollToSelectedPresetRequest.Raise(new Confirmation { 
                Content = this
            }, result => { });
        }

        /// <summary>
        /// エフェクトレイヤー選択状態変化
        /// </summary>
        public ICommand EffectTipSelectionChangedCommand
        {
            get
            {
                if (_effectTipSelectionChangedCommand == null)
                {
                    _effectTipSelectionChangedCommand = new DelegateCommand(EffectTipSelectionChanged);
                }
                return _effectTipSelectionChangedCommand;
            }
        }
        DelegateCommand _effectTipSelectionChangedCommand;
        public void EffectTipSelectionChanged()
        {
            DoStop();

            if (this.SelectedEffectTip != null)
            {
                this.SelectedEffectTip.SelectedKeyFrameIndex = -1;
            }
        }

        #endregion

        #region ユーザ定義用

        public ICommand ExportUserStyleCommand
        {
            get
            {
                if (_exportUserStyleCommand == null)
                {
                    _exportUserStyleCommand = new DelegateCommand(ExportUserStyle);
                }
                return _exportUserStyleCommand;
            }
        }
        DelegateCommand _exportUserStyleCommand;
        /// <summary>
        /// Exports only the selected style, and only when it is in UserPresetList; the save dialog
        /// proposes the style's name as the file name.
        /// </summary>
        public void ExportUserStyle()
        {
            DoStop();
            if (SelectedUserStyle == null) return;
            if (this.UserPresetList.IndexOf(SelectedUserStyle) < 0) return;

            List<EffectPresetViewModel> presets = new List<EffectPresetViewModel>();
            presets.Add(SelectedUserStyle);

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".xus";
            dlg.Filter = "ユーザプリセットファイル|*.xus";
            dlg.FileName = SelectedUserStyle.Name;
            if (dlg.ShowDialog().Value)
            {
                UserCustomPresetAttach.Output(dlg.FileName, presets);
            }
        }

        public ICommand ImportUserStyleCommand
        {
            get
            {
                if (_importUserStyleCommand == null)
                {
                    _importUserStyleCommand = new DelegateCommand(ImportUserStyle);
                }
                return _importUserStyleCommand;
            }
        }
        DelegateCommand _importUserStyleCommand;

        /// <summary>
        /// Every style read from the file gets view models, is linked to App.RemoveUserCustomPreset
        /// and is added to both the user list and the persisted list, which is then written out
        /// once. The file stream is disposed even if parsing throws.
        /// </summary>
        public void ImportUserStyle()
        {
            DoStop();

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "*.xus|*.xus";
            if (dlg.ShowDialog() == true)
            {
                var list = new List<EffectPresetViewModel>();
                FileStream stream = null;
                try
                {
                    stream = new FileStream(dlg.FileName, FileMode.Open);
                    EffectPresetAttach.AddPresets(list, stream);
                    foreach (var item in list)
                    {
                        CreateEffectViewModels(item);
                        item.RemoveItemEvent += App.RemoveUserCustomPreset;
                        this.UserPresetList.Add(item);
                        UserCustomPresetAttach.SingletonPresets.Add(item);
                    }
                    UserCustomPresetAttach.Output();
                }
                finally
                {
                    if (stream != null) stream.Dispose();
                }
            }
        }

        public ICommand RemoveUserStyleCommand
        {
            get
            {
                if (_removeUserStyleCommand == null)
                {
                    _removeUserStyleCommand = new DelegateCommand(RemoveUserStyle);
                }
                return _removeUserStyleCommand;
            }
        }
        DelegateCommand _removeUserStyleCommand;
        /// <summary>
        /// After confirmation the selected style's RemoveItem does the removal; the RemoveItemEvent
        /// handler attached when the style was created or imported is App.RemoveUserCustomPreset.
        /// </summary>
        public void RemoveUserStyle()
        {
            DoStop();

            if (SelectedUserStyle == null) return;
            if (this.UserPresetList.IndexOf(SelectedUserStyle) < 0) return;

            var r = new { callbackresult = false };
            RemoveUserStyleRequest.Raise(new Confirmation { 
                Content = this
            }, result => { r = new { callbackresult = result.Confirmed };});

            if (r.callbackresult)
            {
                SelectedUserStyle.RemoveItem();
            }
        }


        #endregion

        /// <summary>
        /// Raised with this view model as content and an empty callback.
        /// </summary>
        public void UnselectPresetListBox()
        {
            // プリセットリストの選択状態を解除
            UnselectPresetListBoxRequest.Raise(new Confirmation { 
                Content = this
            }, result => { });
        }


        #region PopupWidnow Communication

        /// <summary>
        /// Each InteractionRequest lets the bound view open a window when its Raise is called; the
        /// Confirmation content carries the data, and the callback's Confirmed flag is how the
        /// commands above learn the user's choice.
        /// </summary>
        public InteractionRequest<Confirmation> ConfirmationRequest
        {
            get
            {
                return _confirmationRequest;
            }
        }
        InteractionRequest<Confirmation> _confirmationRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> MovieSettingRequest
        {
            get
            {
                return _movieSettingRequest;
            }
        }
        InteractionRequest<Confirmation> _movieSettingRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> SoundSettingRequest
        {
            get
            {
                return _soundSettingRequest;
            }
        }
        InteractionRequest<Confirmation> _soundSettingRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> CaptureImageRequest
        {
            get
            {
                return _captureImageRequest;
            }
        }
        InteractionRequest<Confirmation> _captureImageRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> MovieExportRequest
        {
            get
            {
                return _movieExportRequest;
            }
        }
        InteractionRequest<Confirmation> _movieExportRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> AboutBoxRequest
        {
            get
            {
                return _aboutBoxRequest;
            }
        }
        InteractionRequest<Confirmation> _aboutBoxRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> ExportCancelRequest
        {
            get
            {
                return _exportCancelRequest;
            }
        }
        InteractionRequest<Confirmation> _exportCancelRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> RemoveUserStyleRequest
        {
            get
            {
                return _removeUserStyleRequest;
            }
        }
        InteractionRequest<Confirmation> _removeUserStyleRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> ScrollToSelectedPresetRequest
        {
            get
            {
                return _scrollToSelectedPresetRequest;
            }
        }
        InteractionRequest<Confirmation> _scrollToSelectedPresetRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> UnselectPresetListBoxRequest
        {
            get
            {
                return _unselectPresetListBoxRequest;
            }
        }
        InteractionRequest<Confirmation> _unselectPresetListBoxRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> SetUserStyleNameRequest
        {
            get
            {
                return _setUserStyleNameRequest;
            }
        }
        InteractionRequest<Confirmation> _setUserStyleNameRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> ConfirmStyleResetRequest
        {
            get
            {
                return _confirmStyleResetRequest;
            }
        }
        InteractionRequest<Confirmation> _confirmStyleResetRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> InformationWindowRequest
        {
            get
            {
                return _informationWindowRequest;
            }
        }
        InteractionRequest<Confirmation> _informationWindowRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> RenderCompleteWindowRequest
        {
            get
            {
                return _renderCompleteWindowRequest;
            }
        }
        InteractionRequest<Confirmation> _renderCompleteWindowRequest = new InteractionRequest<Confirmation>();

        public InteractionRequest<Confirmation> TrialEulaWindowRequest
        {
            get
            {
                return _trialEulaWindowRequest;
            }
        }
        InteractionRequest<Confirmation> _trialEulaWindowRequest = new InteractionRequest<Confirmation>();

        #endregion

        #region 受注書き込み、読み出し

        /// <summary>
        /// Returns the stored key text, an empty string when the application key does not exist,
        /// and null when the key exists without a SerialKey string value.
        /// </summary>
        public static String ReadSerial()
        {
            String val = "";
            var key= Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Properties.Resources.HKCU_AppKey+Properties.Resources.PE_UID, false);
            if( key != null)
            {
                val = key.GetValue("SerialKey") as String;
            }
            return val;
        }

        /// <summary>
        /// Creates the key when needed and overwrites any stored key text.
        /// </summary>
        public static void WriteSerial(String SerialText)
        {
            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.PE_UID);
            reg.SetValue("SerialKey", SerialText);
            reg.Close();
        }

        /// <summary>
        /// Packs a long into 8 bytes, least significant first: 0x0102 becomes 02 01 00 00 00 00 00
        /// 00. The overload below reverses this and returns -1 for an array of any other length.
        /// </summary>
        private static byte[] convertbytearray(long val)
        {
            return new byte[]
            {
                (byte)(val & 0xff),
                (byte)((val >> 8)& 0xff),
                (byte)((val >> 16) & 0xff),
                (byte)((val >> 24) & 0xff),
                (byte)((val >> 32) & 0xff),
                (byte)((val >> 40) & 0xff),
                (byte)((val >> 48) & 0xff),
                (byte)((val >> 56) & 0xff)
            };
        }

        private static long convertbytearray(byte[] val)
        {
            if (val.Length != 8) return -1;

            long ret = ((long)val[7]) << 56;
            ret |= ((long)val[6]) << 48;
            ret |= ((long)val[5]) << 40;
            ret |= ((long)val[4]) << 32;
            ret |= ((long)val[3]) << 24;
            ret |= ((long)val[2]) << 16;
            ret |= ((long)val[1]) << 8;
            ret |= val[0];
            return ret;
        }

        /// <summary>
        /// Stores the deadline, now plus 30 days in ticks, as the same 8 bytes in two registry
        /// locations; CheckTrialLimit later requires the two copies to match.
        /// </summary>
        public static void WriteTrialLimit()
        {
            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.PE_UID);

            // 登録可能な時間幅
            Int64 limit = System.DateTime.Now.Ticks + limitlength;
            byte[] val = convertbytearray(limit);

            Microsoft.Win32.RegistryKey reg2 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(softwarekey + _hkcu_key);

            reg.SetValue(Properties.Resources.TrialLimit, val, RegistryValueKind.Binary);
            reg2.SetValue(_hkcu_binaly, val, RegistryValueKind.Binary);
            reg.Close();
            reg2.Close();
        }

        /// <summary>
        /// Returns true when neither location holds a value and when both hold identical 8-byte
        /// values; returns false when only one holds a value, when the lengths differ or are not 8,
        /// when any byte differs, or when registry access throws.
        /// </summary>
        public static bool CheckTrialLimit()
        {
            try
            {
                Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.PE_UID);
                Microsoft.Win32.RegistryKey reg2 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(softwarekey + _hkcu_key);
                if (reg == null && reg2 == null) return true;

                byte[] val = null;
                byte[] val2 = null;
                if (reg != null)
                {
                    val = reg.GetValue(Properties.Resources.TrialLimit) as byte[];
                }
                if (reg2 != null)
                {
                    val2 = reg2.GetValue(_hkcu_binaly) as byte[];
                }

                // バイナリ保存されたもの
                if (val == null && val2 == null) return true;
                if (val == null || val2 == null) return false;
                if (val.Length != val2.Length) return false;
                if (val.Length != 8) return false;

                for (int i = 0; i < val.Length; i++)
                {
                    if (val[i] != val2[i])
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        private static readonly string softwarekey = "SOFTWARE\\";
        private static readonly string _hkcu_key = Properties.Resources.StorageKey;
        private static readonly string _hkcu_binaly = Properties.Resources.SerialSetting;

        /// <summary>
        /// 2,592,000,000 × 10,000 ticks = 2,592,000 seconds at 10,000,000 ticks per second, which
        /// is 30 days of 86,400 seconds.
        /// </summary>
        private static readonly long limitlength = 2592000000L * 10000L;    // 30日

        /// <summary>
        /// Returns the stored deadline in ticks, preferring the second location when both hold a
        /// value, or -1 when neither does; because it opens with CreateSubKey, missing keys are
        /// created by this read.
        /// </summary>
        public static long ReadTrialLimit()
        {
            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.PE_UID);
            Microsoft.Win32.RegistryKey reg2 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(softwarekey + _hkcu_key);
            if (reg == null || reg2 == null) return -1;

            byte[] val = reg.GetValue(Properties.Resources.TrialLimit) as byte[];
            byte[] val2 = reg2.GetValue(_hkcu_binaly) as byte[];

            if (val2 != null)
            {
                return convertbytearray(val2);
            }
            else if (val != null)
            {
                return convertbytearray(val);
            }
            else
                return -1;
        }

        /// <summary>
        /// Reads three view flags stored as strings; only the exact text "True" sets a flag, any
        /// other or missing value clears it, and a missing application key keeps the current
        /// values.
        /// </summary>
        public void ReadEditState()
        {
            var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.PE_UID, false);
            if (key != null)
            {
                var val = key.GetValue("IsDetailMode") as String;
                if( val == "True")
                {
                    IsDetailMode = true;
                }
                else
                {
                    IsDetailMode = false;
                }

                val = key.GetValue("FramePriority") as String;
                if (val == "True")
                {
                    this.FramePriority = true;
                }
                else
                {
                    this.FramePriority = false;
                }

                val = key.GetValue("IsEditModeExpanded") as String;
                if (val == "True")
                {
                    IsEditModeExpanded = true;
                }
                else
                {
                    IsEditModeExpanded = false;
                }

            }
        }

        /// <summary>
        /// The booleans are written as strings, which gives "True" or "False", the form
        /// ReadEditState compares against.
        /// </summary>
        public void WriteEditState()
        {
            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.PE_UID);
            reg.SetValue("IsDetailMode", IsDetailMode, RegistryValueKind.String);
            reg.SetValue("FramePriority", FramePriority, RegistryValueKind.String);
            reg.SetValue("IsEditModeExpanded", IsEditModeExpanded, RegistryValueKind.String);
            reg.Close();
        }

        /// <summary>
        /// Only the exact lowercase text "true" under InfoTest enables test mode; anything else,
        /// including "True", leaves it off.
        /// </summary>
        public static bool CheckInfomationTestMode()
        {
            bool val = false;
            var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Properties.Resources.HKCU_AppKey + Properties.Resources.PE_UID, false);
            if (key != null)
            {
                var str = key.GetValue("InfoTest") as String;
                if (str == "true")
                {
                    val = true;
                }
            }
            return val;
        }


        #endregion
    }
}
