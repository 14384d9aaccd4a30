/*
 * Keeps a process-wide, lock-guarded list of add-on assemblies, and resolves types, resources and
 * new objects from them. Assemblies reach the list in two ways. One is to load files from a folder
 * with GetAssembly, scan them for public concrete IBasicPlugin classes with GetPluginInterface,
 * and register the IQuarovanPlugin ones with their namespace settings through
 * AutoRegistQuarovanPlugin. The other is a direct AppendAddOn call. Lookups walk the list in
 * insertion order, skip entries with no assembly and return the first hit. Version numbers pack
 * the major part into the upper 16 bits and the minor part into the lower 16.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// Quarovan向けのアセンブリ管理
    /// </summary>
    public static class AssemblyHandler
    {
        /// <summary>
        /// ハンドラのバージョン
        /// </summary>
        public static readonly int HandlerVersion = 1 * 0x10000 + 0x0;

        #region 開発者向けI/F

        /// <summary>
        /// 指定のバージョンを作成する。
        /// </summary>
        /// <param name="major">上位バージョン</param>
        /// <param name="minor">下位バージョン</param>
        /// <returns>作成されたバージョン</returns>
        public static int CreateVersion(int major, int minor)
        {
            // Major goes above bit 16 and minor below it, so CreateVersion(2, 3) gives 0x20003 =
            // 131075. HandlerVersion, built the same way from 1 and 0, is 65536. A minor of
            // 0x10000 or more carries into the major part, so versions compare correctly as plain
            // ints only while minor stays below 0x10000.
            return major * 0x10000 + minor;
        }

        /// <summary>
        /// 指定のファイル名群からアセンブリを生成する
        /// </summary>
        /// <param name="path">検索するフォルダのパス</param>
        /// <param name="filter">ファイル名フィルタ（例 *.DLL）</param>
        /// <returns>生成されたアセンブリ</returns>
        public static Assembly[] GetAssembly(string path, string filter)
        {
            string[] names;
            Assembly[] assemblys;

            // Any failure in listing the folder, such as a missing directory, a bad path or a null
            // filter, ends in the catch below with an empty array instead of an exception.
            try
            {
                // With no folder given, the current directory is searched.
                if (string.IsNullOrEmpty(path))
                {
                    names = Directory.GetFiles(Directory.GetCurrentDirectory(), filter);
                }
                else
                {
                    names = Directory.GetFiles(path, filter);
                }
                List<Assembly> asmlist = new List<Assembly>();
                // Each file is loaded on its own, and one that is not a loadable assembly is
                // skipped, so the result can be shorter than the file list.
                foreach (string name in names)
                {
                    try
                    {
                        Assembly asm = Assembly.LoadFile(name);
                        asmlist.Add(asm);
                    }
                    catch
                    {
                        // 異常が起こっても無視する。
                    }
                }
                assemblys = asmlist.ToArray();
            }
            catch
            {
                assemblys = new Assembly[0];
            }
            return assemblys;
        }

        /// <summary>
        /// アセンブリからプラグインI/Fを取得する。
        /// </summary>
        /// <param name="assembly">プラグインI/Fを取得するアセンブリ</param>
        /// <returns>プラグインI/Fの配列</returns>
        public static IBasicPlugin[] GetPluginInterface(Assembly assembly)
        {
            List<IBasicPlugin> planlist = new List<IBasicPlugin>();

            // GetTypes sits outside the try, so a type-load failure there propagates to the caller
            // instead of being skipped.
            foreach (Type type in assembly.GetTypes())
            {
                // The interface test goes by full name through GetInterface, so a class qualifies
                // when it is public and non-abstract and implements IBasicPlugin either directly
                // or through a base class.
                if (type.IsClass && type.IsPublic && !type.IsAbstract &&
                    type.GetInterface(typeof(IBasicPlugin).FullName) != null)
                {
                    try
                    {
                        // CreateInstance by full name uses the public parameterless constructor. A
                        // class without one, or whose constructor throws, is dropped by the catch
                        // below, and an instance that does not cast to IBasicPlugin is dropped by
                        // the null check.
                        var plan = assembly.CreateInstance(type.FullName) as IBasicPlugin;
                        if (plan != null)
                        {
                            // The plug-in is told its own assembly before being returned, and
                            // AutoRegistQuarovanPlugin relies on Asm being set.
                            plan.Asm = assembly;
                            planlist.Add(plan);
                        }
                    }
                    catch
                    {
                        // 異常が起こっても無視する
                    }
                }
            }
            return planlist.ToArray();
        }

        /// <summary>
        /// Quarovanプラグインを自動登録する。
        /// </summary>
        public static void AutoRegistQuarovanPlugin(IBasicPlugin[] plugins)
        {
            // Plugins that implement only IBasicPlugin are passed over.
            foreach (IBasicPlugin plugin in plugins)
            {
                var gplugin = plugin as IQuarovanPlugin;
                if (gplugin != null)
                {
                    // The AssemblyInfo from AsmInfo is completed with the plug-in's assembly and
                    // that assembly's location, then stored by reference. Its namespace properties
                    // therefore decide how GetTypeAssembly builds type names for this assembly.
                    AssemblyInfo info = gplugin.AsmInfo;
                    info.TargetAssembly = gplugin.Asm;
                    info.FileName = gplugin.Asm.Location;
                    // No duplicate check is made, so registering the same plug-in twice adds two
                    // entries, and lookups stop at the first of them.
                    AppendAddOn(info);
                }
            }
        }

        /// <summary>
        /// 使用フレームワークにアドオンとしてアセンブリを追加する。
        /// </summary>
        public static bool AppendAddOn(Assembly assembly)
        {
            lock (_thisLock)
            {
                // A null assembly is refused with false, and nothing is added.
                if (assembly == null)
                    return false;

                // No namespaces are set on this entry, so each stays null, and GetTypeAssembly
                // then uses the bare name as the full type name.
                _assemblycomponents.Add(new AssemblyInfo { FileName = assembly.Location, TargetAssembly = assembly });
                return true;
            }
        }

        /// <summary>
        /// 使用フレームワークにアドオンとしてアセンブリを追加する。
        /// </summary>
        public static bool AppendAddOn(string name)
        {
            lock (_thisLock)
            {
                // A name-only entry has no assembly, so every lookup below skips it. RemoveAddOn
                // cannot find it either, because the match is on TargetAssembly.Location, and
                // returns false.
                _assemblycomponents.Add(new AssemblyInfo { FileName = name, TargetAssembly = null });
                return true;
            }
        }

        /// <summary>
        /// アセンブリ情報を追加する。
        /// </summary>
        public static bool AppendAddOn(AssemblyInfo info)
        {
            lock (_thisLock)
            {
                // The info is stored as given, by reference, so later changes the caller makes to
                // it show up in lookups.
                _assemblycomponents.Add(info);
                return true;
            }
        }

        /// <summary>
        /// 使用フレームワークにアドオンとして追加されているアセンブリを削除する。
        /// </summary>
        public static bool RemoveAddOn(string name)
        {
            lock (_thisLock)
            {
                AssemblyInfo remove = null;

                // Only the first entry with a matching location is removed. The method returns
                // whether anything was found.
                foreach (AssemblyInfo info in _assemblycomponents)
                {
                    // Name-only entries are skipped, and name is compared with the loaded
                    // assembly's Location as an exact, case-sensitive string match.
                    if (info.TargetAssembly != null)
                    {
                        if (info.TargetAssembly.Location == name)
                        {
                            remove = info;
                            break;
                        }
                    }
                }
                if (remove != null)
                {
                    _assemblycomponents.Remove(remove);
                    // Any other holder of this same AssemblyInfo object sees it with no assembly
                    // once it is removed.
                    remove.TargetAssembly = null;
                }
                return remove != null;
            }
        }

        /// <summary>
        /// 指定された型を持つアセンブリの情報を取得する。
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">アセンブリのタイプ</param>
        /// <param name="mytype">型</param>
        /// <returns>対象となるアセンブリ</returns>
        public static Type GetTypeAssembly(string name, CreateType type, Type mytype)
        {
            lock (_thisLock)
            {
                try
                {
                    // Entries are tried in insertion order, and the first assembly with a type of
                    // the built name that is assignable to mytype wins. A type that is found but
                    // not assignable lets the search go on to later entries.
                    foreach (AssemblyInfo ainfo in _assemblycomponents)
                    {
                        if (ainfo.TargetAssembly == null)
                            continue;

                        // The namespace comes from the entry's setting for the requested
                        // CreateType. If that setting is null or empty, name is used unchanged and
                        // must then be the full type name. For example, ViewNameSpace
                        // "Sample.Views" and name "Main" look up "Sample.Views.Main".
                        string ns = ainfo.GetNameSpace(type);
                        string targetname;
                        if (string.IsNullOrEmpty(ns))
                        {
                            targetname = name;
                        }
                        else
                        {
                            targetname = ns + "." + name;
                        }
                        Type t = ainfo.TargetAssembly.GetType(targetname);
                        if (t != null)
                        {
                            if (mytype.IsAssignableFrom(t))
                            {
                                return t;
                            }
                        }
                    }
                }
                catch (CommonException ce)
                {
                    // When a CommonException arises during the search, it is reported and the
                    // whole add-on list is emptied. Every later lookup then returns null until
                    // add-ons are appended again, and this call returns null.
                    ce.Report();
                    _assemblycomponents.Clear();
                }
                // Null means no registered assembly holds a matching, assignable type.
                return null;
            }
        }

        /// <summary>
        /// 指定された型を持つアセンブリの情報を取得する。
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">アセンブリのタイプ</param>
        /// <param name="mytype">型</param>
        /// <param name="secondtype">２次最適化型</param>
        /// <returns>対象となるアセンブリ</returns>
        public static Type GetTypeAssembly(string name, CreateType type, Type mytype, Type secondtype)
        {
            lock (_thisLock)
            {
                try
                {
                    // The search is the same as in the overload above, except that a type must be
                    // assignable to both mytype and secondtype to be returned.
                    foreach (AssemblyInfo ainfo in _assemblycomponents)
                    {
                        if (ainfo.TargetAssembly == null)
                            continue;

                        string ns = ainfo.GetNameSpace(type);
                        string targetname;
                        if (string.IsNullOrEmpty(ns))
                        {
                            targetname = name;
                        }
                        else
                        {
                            targetname = ns + "." + name;
                        }
                        Type t = ainfo.TargetAssembly.GetType(targetname);
                        if (t != null)
                        {
                            if (secondtype.IsAssignableFrom(t) && mytype.IsAssignableFrom(t))
                            {
                                return t;
                            }
                        }
                    }
                }
                catch (CommonException ce)
                {
                    ce.Report();
                    _assemblycomponents.Clear();
                }
                return null;
            }
        }

        /// <summary>
        /// アドオン内に配備されているシステムリソースにアクセスする
        /// </summary>
        /// <param name="resourcename">リソース名称</param>
        /// <returns>Streamが戻る</returns>
        public static Stream GetSystemResource(string resourcename)
        {
            // The first assembly holding the resource wins.
            lock (_thisLock)
            foreach (AssemblyInfo ainfo in _assemblycomponents)
            {
                if (ainfo.TargetAssembly == null)
                    continue;

                // The exact manifest resource name is required. The returned stream belongs to the
                // caller, who should dispose it. Null comes back when no add-on holds the
                // resource.
                Stream stream = ainfo.TargetAssembly.GetManifestResourceStream(resourcename);
                if (stream != null)
                {
                    return stream;
                }
            }
            return null;
        }

        /// <summary>
        /// アセンブリ規制の型を持つオブジェクトを生成する
        /// </summary>
        /// <param name="name">クラスの名前</param>
        /// <returns>生成されたオブジェクト</returns>
        public static object CreateInstance(string name)
        {
            object retval = null;
            // Type.GetType with a plain type name looks only in this library's own assembly and
            // the core library, while an assembly-qualified name can reach other assemblies. The
            // add-ons are searched only when this finds nothing, so a type found here shadows an
            // add-on type of the same name.
            Type preload = Type.GetType(name);
            if (preload != null)
            {
                // The type needs a public parameterless constructor, and the exception Activator
                // throws otherwise is not caught here.
                retval = Activator.CreateInstance(preload);
                if (retval != null)
                {
                    return retval;
                }
            }
            // The lock covers only the walk over the add-ons; the lookup above runs without it.
            lock (_thisLock)
            foreach (AssemblyInfo ainfo in _assemblycomponents)
            {
                if (ainfo.TargetAssembly == null)
                    continue;

                // Add-on types are looked up by name with no namespace prefix added, and the first
                // assembly that has the type is used.
                preload = ainfo.TargetAssembly.GetType(name);
                if (preload != null)
                {

                    retval = Activator.CreateInstance(preload);
                    if (retval != null)
                    {
                        return retval;
                    }
                }
            }
            // Null is returned when no add-on has the type.
            return retval;
        }

        /// <summary>
        /// アセンブリ規制の型を持つオブジェクトを生成する
        /// </summary>
        /// <param name="name">クラスの名前</param>
        /// <param name="args">生成時の引数</param>
        /// <returns>生成されたオブジェクト</returns>
        /// <remarks>指定された名称を持つクラスが見つからない場合はnullが戻ります。</remarks>
        public static object CreateInstance(string name, object[] args)
        {
            object retval = null;
            Type preload = Type.GetType(name);
            if (preload != null)
            {
                // Activator picks the public constructor whose parameters match args by count and
                // type. A null or empty args array selects the parameterless constructor.
                retval = Activator.CreateInstance(preload, args);
                if (retval != null)
                {
                    return retval;
                }
            }

            lock (_thisLock)
            foreach (AssemblyInfo ainfo in _assemblycomponents)
            {
                if (ainfo.TargetAssembly == null)
                    continue;

                preload = ainfo.TargetAssembly.GetType(name);
                if (preload != null)
                {
                    retval = Activator.CreateInstance(preload, args);
                    if (retval != null)
                    {
                        return retval;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Guards the add-on list for every method that reads or changes it.
        /// </summary>
        static object _thisLock = new object();

        /// <summary>
        /// Insertion order is the search order for every lookup. Entries may have a null
        /// TargetAssembly, and lookups skip them.
        /// </summary>
        static List<AssemblyInfo> _assemblycomponents = new List<AssemblyInfo>();
        #endregion

    }
}
