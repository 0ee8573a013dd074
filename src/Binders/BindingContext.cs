/*
 * Connects a ViewModel to the binders beneath it. Binders subscribe on wake and read view-model
 * properties through dotted paths. OnChange only marks the context dirty, and LateUpdate then
 * refreshes every binder once unless the locker is locked; otherwise it refreshes only the
 * hidePeriodic binders each frame. Values read are cached by path, and the cache is cleared every
 * LateUpdate and around each batch refresh. Commands named by string are dispatched by reflection
 * to the view model or, failing that, to its parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using President.ViewModels;
using Object = System.Object;

namespace President.Binders
{
    public class BindingContext : MonoBehaviour, ILockable, IPrefabCacheHandler, IViewModelHandler
    {
        private static Logger logger = new Logger("ui.binder");
        /// <summary>
        /// Lets paths and commands reach non-public instance members as well as public ones.
        /// </summary>
        private static readonly BindingFlags s_bindingFlags = BindingFlags.Default
                                                              | BindingFlags.Instance
                                                              | BindingFlags.Public
                                                              | BindingFlags.NonPublic
                                                              | BindingFlags.FlattenHierarchy;

        private ViewModel m_viewModel;
        private List<Binder> m_binders = new List<Binder>();
        /// <summary>
        /// Binders with hidePeriodic set. These refresh on every LateUpdate, even while the locker
        /// is locked, while the other binders wait for the dirty flag.
        /// </summary>
        private List<Binder> m_hideUpdateBinders = new List<Binder>();
        private bool m_isDirty;

        /// <summary>
        /// ViewModel プロパティのキャッシュ．
        /// ViewModel が更新された時には，必ずキャッシュを廃棄すること．
        /// </summary>
        private Dictionary<string, object> m_cache = new Dictionary<string, object>();

        public ViewModel viewModel
        {
            get { return m_viewModel; }
            set { SetViewModel(value); }
        }

        /// <summary>
        /// Replacing a view model unsubscribes from the old one and disposes it unless the same
        /// instance is set again, so the context disposes what it was given. Every binder then
        /// refreshes against the new view model, while setting null only detaches.
        /// </summary>
        public void SetViewModel(ViewModel viewModel)
        {
            if (m_viewModel != null)
            {
                m_viewModel.Unsubscribe(this);
                if (viewModel != m_viewModel)
                {
                    m_viewModel.Dispose();
                }
            }

            m_viewModel = viewModel;
            if (m_viewModel != null)
            {
                m_viewModel.Subscribe(this);
                EmitAll();
            }
        }

        public object GetValue(string path)
        {
            // Null results are cached too, so a missing path is not resolved again until the cache
            // is cleared.
            if (m_cache.ContainsKey(path))
            {
                return m_cache[path];
            }

            var value = GetValueImpl(path);
            m_cache[path] = value;

            return value;
        }

        /// <summary>
        /// Each dot-separated segment names a property read from the previous object, and an
        /// optional #n picks the nth element of that property's enumerable value. For example,
        /// "items#2.name" reads items, takes its third element, and then reads its name. An empty
        /// path returns the view model itself, while a missing property, a null step or an
        /// out-of-range index yields null.
        /// </summary>
        public virtual object GetValueImpl(string path)
        {
            if (m_viewModel == null)
            {
                return null;
            }

            if (path == string.Empty)
            {
                return m_viewModel;
            }

            object tmp = m_viewModel;
            foreach (var pp in path.Split('.'))
            {
                if (tmp == null)
                {
                    return null;
                }

                var p = pp.Split('#');
                var name = p[0];

                var type = tmp.GetType();
                var member = type.GetProperty(name, s_bindingFlags);
                if (member == null)
                {
                    return null;
                }
                tmp = member.GetValue(tmp, null);

                if (p.Length > 1)
                {
                    // パスにindex指定があったので、それに従う
                    bool indexTargetFound  = false;
                    // int.Parse throws for a non-numeric index, and the exception reaches the
                    // caller.
                    var  index             = int.Parse(p[1]);
                    var  ienumerableTarget = tmp as IEnumerable;
                    int  currentindex      = 0;

                    // A value that is not enumerable is treated as empty, so the index is not
                    // found and the step yields null.
                    foreach (var item in ienumerableTarget ?? new object[0])
                    {
                        if (currentindex == index)
                        {
                            indexTargetFound = true;
                            tmp = item;
                            break;
                        }
                        currentindex++;
                    }

                    if (!indexTargetFound)
                    {
                        tmp = null;
                    }
                }
            }

            return tmp;
        }

        public void Subscribe(Binder binder)
        {
            if (binder.hidePeriodic)
            {
                m_hideUpdateBinders.Add(binder);
            }
            else
            {
                m_binders.Add(binder);
            }

            // The new binder is refreshed immediately if a view model is already set and the
            // binder is enabled.
            Emit(binder);
        }

        public void Unsubscribe(Binder binder)
        {
            m_binders.Remove(binder);
            m_hideUpdateBinders.Remove(binder);
        }

        public void OnChange()
        {
            m_isDirty = true;
        }

        public void Invoke(string command)
        {
            Invoke(command, null);
        }

        public void Invoke(string command, object arg)
        {
            var viewModel = m_viewModel;
            // Tries the command on the view model and then on each parent in turn. It stops at the
            // first level that handles the command or when the chain runs out, and an unhandled
            // command is silently dropped.
            for (bool b = false; !b && viewModel != null; b = Invoke(command, arg, viewModel), viewModel = viewModel.parent) ;
        }

        private bool Invoke(string command, object arg, ViewModel viewModel)
        {
            // A field holding a CommandWithArg or Command takes priority over a method of the same
            // name. A field of any other type ends the search at this level as unhandled, without
            // looking for a method.
            var field = viewModel.GetType().GetField(command, s_bindingFlags);
            object value;

            if (field != null)
            {
                value = field.GetValue(viewModel);
                if (value is CommandWithArg)
                {
                    (value as CommandWithArg).Invoke(arg);
                }
                else if (value is Command)
                {
                    (value as Command).Invoke();
                }
                else
                {
                    return false;
                }

                return true;
            }

            var method = viewModel.GetType().GetMethod(command, s_bindingFlags);
            if (method != null)
            {
                // A non-null arg is passed as the method's only argument, while a null arg calls
                // the method with no arguments, which requires a method that takes none.
                if (arg != null)
                {
                    method.Invoke(viewModel, new[] { arg });
                }
                else
                {
                    method.Invoke(viewModel, null);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// バインダに値を発行する．
        /// </summary>
        /// <param name="binder"></param>
        private void Emit(Binder binder)
        {
            if (m_viewModel != null)
            {
                try
                {
                    // Disabled binders are skipped because they refresh themselves in OnEnable.
                    // Exceptions go to ExceptionDebugger instead of stopping the remaining
                    // binders.
                    if (binder.enabled)
                    {
                        binder.Refresh();
                    }
                }
                catch (Exception e)
                {
                    using (new LoggingContext(binder))
                    {
                        ExceptionDebugger.DetectUnsupportedException(e);
                    }
                }
            }
        }

        /// <summary>
        /// バインダに値を一斉に発行する．
        /// これは，ViewModel が更新された時に呼ばれるので，キャッシュをクリアしておく．
        /// </summary>
        private void EmitAll()
        {
            m_cache.Clear();
            //binderで値が取られるので一旦キャッシュを消す
            //なんか効率悪そうだけど
            foreach (var binder in m_binders.ToList())
            {
                Emit(binder);
            }

            foreach (var binder in m_hideUpdateBinders.ToList())
            {
                Emit(binder);
            }

            // Cleared again afterwards so that values read during the refresh are not reused
            // later.
            m_cache.Clear();
        }

        private void EmitHideUpdate()
        {
            m_cache.Clear();
            foreach (var binder in m_hideUpdateBinders.ToList())
            {
                Emit(binder);
            }
            m_cache.Clear();
        }

        /// <summary>
        /// 毎フレーム呼ばれるメソッド．
        /// シーンの遷移処理が終わってから BindingContext オブジェクトが破棄されるため，
        /// 遷移完了直後 1 フレームの間は破棄された後のオブジェクトを参照することになるので，
        /// バインディング先が破棄された後，バインディング元を破棄するまでの間にコンテキストを更新しないこと．
        /// </summary>
        private void LateUpdate()
        {
            m_cache.Clear();
            if (m_isDirty)
            {
                // While the locker is locked, the dirty flag stays set, so the full refresh
                // happens on the first unlocked frame.
                if (m_locker != null && m_locker.isLocked)
                {
                    return;
                }

                m_isDirty = false;
                EmitAll();
                return;
            }

            // When the context is not dirty, only the hidePeriodic binders refresh, and a locked
            // context with none of them skips that call entirely.
            if (m_locker != null && m_locker.isLocked && !m_hideUpdateBinders.Any())
            {
                return;
            }

            EmitHideUpdate();
        }

        // -------------------------------------------------------------------------
        // Lockable implementation.

        private Locker m_locker;
        public Locker locker
        {
            get
            {
                // Created on first access.
                return m_locker ?? (m_locker = new Locker());
            }
        }
        public void OnRelease()
        {
            // Releasing behaves like destruction: the view model is unsubscribed, disposed and
            // dropped.
            OnDestroy();
        }

        // -------------------------------------------------------------------------
        // IPrefabCacheHandler implementation.

        public void SetDirty()
        {
            // Forwarded to the view model, and does nothing when none is set.
            if (m_viewModel != null)
            {
                m_viewModel.SetDirty();
            }
        }

        // -------------------------------------------------------------------------

        private void OnDestroy()
        {
            if (m_viewModel != null)
            {
                m_viewModel.Unsubscribe(this);
                m_viewModel.Dispose();
                m_viewModel = null;
            }
        }
    }
}
