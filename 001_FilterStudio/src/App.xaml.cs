/*
 * Starts the application. It first checks the OS version, then sets rendering flags, some of them
 * from the registry. It registers this assembly and every *.pin assembly beside the executable,
 * and sorts their plugins into PluginList or into a preset preload list; user custom presets go
 * into a second preload list. It then shows MainView bound to a MainViewModel and starts two
 * background workers. These pass each preloaded preset, one at a time, to the UI dispatcher, which
 * builds its effect view models and adds it to PresetList or UserPresetList. The static lists and
 * _mainviewmodel must exist before the workers start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Threading;
using FilterStudio.Models;
using FilterStudio.Views;
using FilterStudio.ViewModels;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Control.PhotoMovie;
using FilterStudio.Properties;

namespace FilterStudio
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Assigned in OnStartup before the preload workers start, because AddPresetList,
        /// AddUserPresetList and the completion lambdas use it on the UI thread.
        /// </summary>
        MainViewModel _mainviewmodel;
        Dispatcher _uidispatcher;           //メインスレッドのディスパッチャ

        /// <summary>
        /// 外部dllをロードする
        /// </summary>
        public static Assembly[] PluginTargetAssembly { get; set; }

        /// <summary>
        /// ロードしたプラグインの保持
        /// </summary>
        public static ObservableCollection<PluginViewModel> PluginList { get; private set; } //プラグインリスト

        /// <summary>
        /// エフェクト用テクスチャピクセルフォーマットを特定する
        /// </summary>
        public static bool IsUse8BitTexture
        {
            get
            {
                return Initializer.Use8bitTexture;
            }
            set
            {
                Initializer.Use8bitTexture = value;
            }
        }

        /// <summary>
        /// エフェクトプリセット保持
        /// </summary>
        public static ObservableCollection<EffectPresetViewModel> PresetList { get; private set; }

        /// <summary>
        /// ユーザー用カスタムプリセットリスト
        /// </summary>
        public static ObservableCollection<EffectPresetViewModel> UserPresetList { get; private set; }
        
        #region プリセット読み込みスレッド

        /// <summary>
        /// プリセット事前読み込みの為にバックグランドスレッドを使う
        /// </summary>
        BackgroundWorker _preloadworker;
        /// <summary>
        /// Second worker, for user custom presets; it runs alongside _preloadworker, so each list
        /// fills independently and sets its own loaded flag.
        /// </summary>
        BackgroundWorker _preloaduserworker;

        /// <summary>
        /// 事前読み込みプリセットリスト格納先
        /// </summary>
        static List<EffectPresetViewModel> _preloadpresetlist;
        /// <summary>
        /// Filled on the UI thread during startup and afterwards only read by the workers' loops;
        /// both lists are recreated in OnStartup.
        /// </summary>
        static List<EffectPresetViewModel> _preloaduserpresetlist;
        #endregion

        /// <summary>
        /// OSのバージョンをチェック、仕様以前は落とす
        /// <param name="verStr">アラートダイアログに表示するOSバージョン</param>
        /// </summary>
        private Boolean CheckOSVersion(out string verStr)
        {
            //OSとバージョン
            System.OperatingSystem os = System.Environment.OSVersion;
            // Built before the checks so the caller can show it in the alert whichever check
            // fails.
            verStr = "Platform:" + os.Platform.ToString() + "\n" + "Major:" + os.Version.Major.ToString()
                + "\n" + "Minor:" + os.Version.Minor.ToString();
            //Windows7以下不可
            if (os.Platform != System.PlatformID.Win32NT)
            {
                return false;
            }
            // Only NT version 6.1 or later passes: 5.1 fails here, 6.0 fails the minor check
            // below, and 6.1 and 10.0 return true.
            if (os.Version.Major < 6)
                return false;
            if (os.Version.Major == 6 && os.Version.Minor < 1)
                return false;
            return true;
        }

        /// <summary>
        /// プラグインロード
        /// </summary>
        /// <param name="assembly">対象アセンブリ</param>
        private void PluginAdd(System.Reflection.Assembly assembly)
        {
            // A null result counts as no plugins and nothing is added.
            IBasicPlugin[] pluginlist = AssemblyHandler.GetPluginInterface(assembly);
            if (pluginlist != null)
            {   //登録処理
                foreach (IBasicPlugin iplugin in pluginlist)
                {
                    EffectPresetAttach pre = iplugin as EffectPresetAttach;
                    IAutoRegistCanceled can = iplugin as IAutoRegistCanceled;
                    // A preset-carrying plugin contributes only its presets, not itself; one that
                    // also implements IAutoRegistCanceled is skipped here and by the check below.
                    if (pre != null && can == null)
                    {
                        foreach (EffectPresetViewModel preset in pre.Presets)
                        {
                            _preloadpresetlist.Add(preset);
                        }
                        continue;
                    }

                    //PluginViewModelのみ登録
                    PluginViewModel p = iplugin as PluginViewModel;
                    can = iplugin as IAutoRegistCanceled;
                    if (p != null && can == null)
                    {
                        // A PluginViewModel reaches PluginList only when it is not
                        // auto-registration-cancelled and IsRegistration is true; other plugin
                        // types are ignored.
                        if (p.IsRegistration)
                            PluginList.Add(p);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// ユーザーカスタムプリセットのロード
        /// </summary>
        /// <param name="list">アセンブリから抜き出したプリセットリスト</param>
        private void PluginAddUserCustom(IList<EffectPresetViewModel> list)
        {
            // Only buffers the presets; they reach UserPresetList later through WorkerDoWorkUser.
            foreach (EffectPresetViewModel preset in list)
            {
                _preloaduserpresetlist.Add(preset);
            }
        }

        /// <summary>
        /// Typed delegates let the methods and lambdas be passed to Dispatcher.BeginInvoke, which
        /// takes a Delegate plus its arguments.
        /// </summary>
        private delegate void OperationFunc(EffectPresetViewModel add);
        private delegate void UpdateFunc();

        /// <summary>
        /// 起動時初期化処理
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            string VerString = "";
            try
            {
                // A failed version check shows an alert and shuts down before any initialization
                // runs.
                if (!CheckOSVersion(out VerString))
                {
                    AlertWindow alertWindow = new AlertWindow(MainWindow, FilterStudio.Properties.Resources.Alert_IlligalWindowsVersion, VerString);
                    alertWindow.ShowDialog();
                    Current.Shutdown();
                    return;
                }

                //Uiスレッドコンテキスト
                CommonException.UIDispatcher = this.Dispatcher;
                // These defaults are set first so that GetRenderModeRegValue, called next, can
                // turn flags on from the registry before Initializer.Initialize runs.
                Initializer.UseWarpFlag = false;                //User Warp 不可
                Initializer.Use8bitTexture = true;
                ImageStocker.CacheLimited = false;

                //レンダリングエラー回避フラグをチェック
                GetRenderModeRegValue();
                //ビデオエフェクトをMFFilterで行うための初期化
                Initializer.Initialize();

                //アセンブリの登録
                AssemblyHandler.AppendAddOn(new AssemblyInfo() 
                { 
                    FileName = System.Reflection.Assembly.GetExecutingAssembly().FullName,
                    TargetAssembly = System.Reflection.Assembly.GetExecutingAssembly(), 
                    ModelNameSpace = "FilterStudio.Models", 
                    ViewModelNameSpace = "FilterStudio.ViewModels" 
                });

                //テンプレートとリソースディクショナリの登録
                ObjectCreator.AddTemplateResource("FilterStudio.XAML.TemplateTest.xaml");
                ObjectCreator.AddResourceResource("FilterStudio.XAML.EffectResource.xml");

                //プラグイン
                PluginList = new ObservableCollection<PluginViewModel>();
                // The preload lists must exist before the PluginAdd calls below, which append to
                // them.
                _preloadpresetlist = new List<EffectPresetViewModel>();
                _preloaduserpresetlist = new List<EffectPresetViewModel>();

                #region preload
                // Captured so the background workers can marshal their adds onto the UI thread.
                _uidispatcher = Current.Dispatcher;
                PluginAdd(System.Reflection.Assembly.GetExecutingAssembly());
                //直下のフォルダを走査し、拡張子が.pinのファイルをロードする
                string loc = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Plugins are searched for only in the executable's own directory.
                loc = System.IO.Path.GetDirectoryName(loc);
                PluginTargetAssembly = AssemblyHandler.GetAssembly(loc, "*.pin");
                // Each *.pin assembly is registered as an add-on before its plugins are sorted,
                // the same order used for the executing assembly above.
                foreach (Assembly p in PluginTargetAssembly)
                {
                    AssemblyHandler.AppendAddOn(p);
                    PluginAdd(p);
                }

                //プリセット（カスタム）を追加する
                UserCustomPresetAttach target = new UserCustomPresetAttach();
                PluginAddUserCustom(target.Presets);
                
                //プリセット
                PresetList = new ObservableCollection<EffectPresetViewModel>();
                // Both observable lists are created before the workers start, since the UI-thread
                // adds write into them.
                UserPresetList = new ObservableCollection<EffectPresetViewModel>();

                MainView view = new MainView();
                _mainviewmodel = new MainViewModel();
                // The view model is in place before the workers start, because every dispatched
                // add calls into it.
                view.DataContext = _mainviewmodel;
                view.Show();

                // Only the first command-line argument is opened, once MainView.Loaded has initialised the view model; any others are ignored.
                if (e.Args.Length > 0)
                    view.Loaded += (s, a) => _mainviewmodel.ImportFile(e.Args[0]);

                //プリセット事前ロードスレッドの登録
                _preloadworker = new BackgroundWorker();
                _preloaduserworker = new BackgroundWorker();
                _preloadworker.DoWork += new DoWorkEventHandler(WorkerDoWork);
                _preloadworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRunWorkerCompleted);
                // RunWorkerAsync returns at once, so startup finishes while presets are still
                // loading; MainViewModel's IsLoadedPresets and IsLoadedUserPresets flags mark when
                // each list is done.
                _preloadworker.RunWorkerAsync();
                _preloaduserworker.DoWork += new DoWorkEventHandler(WorkerDoWorkUser);
                _preloaduserworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRunWorkerCompleted);
                _preloaduserworker.RunWorkerAsync();
                #endregion
            }
            catch (System.IO.FileNotFoundException ex)
            {
                // A missing file during startup gets its own message text and any other exception
                // gets the generic startup message; both shut the application down.
                AlertWindow alertWindow = new AlertWindow(MainWindow, FilterStudio.Properties.Resources.Alert_StartUpFileNotFoundException, ex.Message);
                alertWindow.ShowDialog();
                Current.Shutdown();
            }
            catch (Exception ex)
            {
                AlertWindow alertWindow = new AlertWindow(MainWindow, FilterStudio.Properties.Resources.Alert_StartUpException, ex.Message);
                alertWindow.ShowDialog();
                Current.Shutdown();
            }
        }

        /// <summary>
        /// レンダリングの代行フラグをレジストリから取得、次回送出アプリに反映
        /// </summary>
        public void GetRenderModeRegValue()
        {
            // Opened read-only; if the key is missing, all flags keep the values set in OnStartup.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(FilterStudio.Properties.Resources.HKCU_AppKey + FilterStudio.Properties.Resources.PE_UID, false);
            if (regKey != null)
            {
                string regValue = regKey.GetValue("UseWarpFlag") as string;
                // Only the exact string "True" turns a flag on. A missing value, a non-string
                // value or any other text leaves it unchanged, and nothing here turns a flag off.
                if (regValue == "True")
                {
                    Initializer.UseWarpFlag = true;
                }

                regValue = regKey.GetValue("Use8bitTexture") as string;
                if (regValue == "True")
                {
                    Initializer.Use8bitTexture = true;
                }

                regValue = regKey.GetValue("TextureQualitySizeWUXGA") as string;
                if (regValue == "True")
                {
                }
                regKey.Close();
            }
        }

        /// <summary>
        /// 例外補足
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The alert reports the message, the sender and the exception type.
            AlertWindow alertWindow = new AlertWindow(MainWindow, FilterStudio.Properties.Resources.Alert_StartUpException,
                e.Exception.Message + "\n<sender>\n" + sender.ToString() + "\n" + "<Exception>\n" + e.Exception.GetType().ToString());
            alertWindow.ShowDialog();
            // Marking the exception handled keeps the application running after the alert.
            e.Handled = true;
        }

        /// <summary>
        /// プリセットリスト追加処理
        /// </summary>
        private void AddPresetList(EffectPresetViewModel add)
        {
            // Runs on the UI thread through the dispatcher; the preset's effect view models are
            // created before it is added to the bound list.
            _mainviewmodel.CreateEffectViewModels(add);
            PresetList.Add(add);
        }

        /// <summary>
        /// ユーザー用カスタムプリセットリスト追加処理
        /// </summary>
        private void AddUserPresetList(EffectPresetViewModel add)
        {
            // Same as AddPresetList, but also subscribes RemoveUserCustomPreset so the preset's
            // RemoveItemEvent can take it out again.
            _mainviewmodel.CreateEffectViewModels(add);
            UserPresetList.Add(add);
            //削除イベントの作成
            add.RemoveItemEvent += new EventHandler(RemoveUserCustomPreset);
        }

        /// <summary>
        /// ユーザー用プリセットを削除する
        /// </summary>
        /// <param name="sender">対象EffectPreset</param>
        /// <param name="args"></param>
        public static void RemoveUserCustomPreset(object sender, EventArgs args)
        {
            EffectPresetViewModel preset = sender as EffectPresetViewModel;
            if (preset != null)
            {
                // Only a preset actually present in UserPresetList is removed from the stored set
                // and written out. A second removal of the same preset, or a sender that is not a
                // preset, does nothing.
                if (UserPresetList.Remove(preset))
                {
                    UserCustomPresetAttach.SingletonPresets.Remove(preset);
                    UserCustomPresetAttach.Output();
                }
            }
        }

        /// <summary>
        /// プリセット事前読み込みスレッドの処理
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            OperationFunc addPresetListFunc = AddPresetList;
            UpdateFunc addPresetListCompleteFunc = () => _mainviewmodel.IsLoadedPresets = true;
            foreach (EffectPresetViewModel p in _preloadpresetlist)
            {
                // Reset before dispatching; WaitOne then blocks this worker until the preset's
                // PresetAddEvent is set. Presets are therefore added one at a time in list order,
                // and if the event is never set the worker stays blocked.
                p.PresetAddEvent.Reset();
                // ApplicationIdle priority runs each add only when the UI thread has no
                // higher-priority work, so the window stays responsive while loading.
                _uidispatcher.BeginInvoke(addPresetListFunc, DispatcherPriority.ApplicationIdle, p);
                p.PresetAddEvent.WaitOne();
            }
            // Queued after the last add at the same priority, so IsLoadedPresets turns true after
            // every preset has been handed over; with an empty list it is queued at once.
            _uidispatcher.BeginInvoke(addPresetListCompleteFunc, DispatcherPriority.ApplicationIdle);
        }
        private void WorkerDoWorkUser(object sender, DoWorkEventArgs e)
        {
            OperationFunc addPresetListFunc = AddUserPresetList;
            UpdateFunc addPresetListCompleteFunc = () => _mainviewmodel.IsLoadedUserPresets = true;
            foreach (EffectPresetViewModel p in _preloaduserpresetlist)
            {
                // Same handshake as WorkerDoWork, but it targets UserPresetList and sets
                // IsLoadedUserPresets.
                p.PresetAddEvent.Reset();
                _uidispatcher.BeginInvoke(addPresetListFunc, DispatcherPriority.ApplicationIdle, p);
                p.PresetAddEvent.WaitOne();
            }
            _uidispatcher.BeginInvoke(addPresetListCompleteFunc, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// プリセット事前読み込みスレッドの完了処理
        /// </summary>
        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        private void OnExit(object sender, ExitEventArgs e)
        {
            //User Preset
            if (UserCustomPresetAttach.IsSuccess)
            {
                // User presets are written only when UserCustomPresetAttach.IsSuccess is true.
                UserCustomPresetAttach.Output();
            }
        }
    }
}
