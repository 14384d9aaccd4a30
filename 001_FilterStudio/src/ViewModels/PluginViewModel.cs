/*
 * Base for effect plugins: every member returns a default (true, an empty string or an empty
 * array) until a derived plugin overrides it. EffectTipViewModel reads Name for the tab header,
 * UniqueName as TargetEffect, UseEffectName to build the help page name, and UseResourceName as
 * the tab template key.
 */
using System.Reflection;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.ViewModels.PhotoMovie;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// エフェクトプラグインの基底。派生クラスが名前、リソース、タブの種類を決める
    /// </summary>
    public abstract class PluginViewModel : IBasicPlugin
    {
        public PluginViewModel()
        {
        }

        /// <summary>
        /// Set from outside; nothing here reads it.
        /// </summary>
        public Assembly Asm { get; set; }

        // MainViewModel needs WPF to load, so the field has its loadable base type
        private ContextHandlerViewModel _parentviewmodel;
        public MainViewModel ParentViewModel
        {
            // The setter takes only a MainViewModel, so the cast on read just restores the type;
            // an unset field gives null.
            get { return (MainViewModel)_parentviewmodel; }
            set { _parentviewmodel = value; }
        }

        /// <summary>
        /// プラグインリストに載せるか
        /// </summary>
        public virtual bool IsRegistration
        {
            // Plugins are listed unless a derived class returns false.
            get { return true; }
        }

        /// <summary>
        /// プリセット、プロジェクトファイルで使う識別名
        /// </summary>
        public virtual string UniqueName
        {
            get { return ""; }
        }

        /// <summary>
        /// EffectResource.xmlの項目名
        /// </summary>
        public virtual string UseEffectName
        {
            // Left empty, it makes EffectTipViewModel.HtmlHelp just ".html".
            get { return ""; }
        }

        /// <summary>
        /// タブのDataTemplateのキー
        /// </summary>
        public virtual string UseResourceName
        {
            get { return ""; }
        }

        /// <summary>
        /// タブのクラス名（空ならEffectTipViewModel）
        /// </summary>
        public virtual string EffectTipClassName
        {
            get { return ""; }
        }

        public virtual string Info
        {
            get { return ""; }
        }

        public virtual string Name
        {
            get { return ""; }
        }

        public virtual object[] Params
        {
            // A new empty array on each read.
            get { return new object[0]; }
        }
    }
}
