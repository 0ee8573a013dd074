/*
 * Turns a click on a Button or ButtonToggle on the same object into a context command that
 * receives the value at m_targetPath as its argument.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    /// <summary>
    /// パス指定でBindingDataを取ってきて、コマンド入力に渡す
    /// パラメータ付きのコマンドを呼びたい場合に使われる
    /// </summary>
    public class BindingDataCommander : Binder
    {
        [SerializeField] string m_targetPath;

        /// <summary>
        /// 呼び出すコマンドメソッド名
        /// </summary>
        [SerializeField] protected string m_command;

        protected override void AwakeImpl()
        {
            // Forced off so this binder never refreshes every frame; its work happens only on a
            // click.
            m_periodic = false;
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.Method = string.Empty;
                button.IsCommand = true;
                button.OnClicked += InvokeWithBindingData;
            }

            ButtonToggle toggle = GetComponent<ButtonToggle>();
            if (toggle != null)
            {
                toggle.Method = string.Empty;
                toggle.IsCommand = true;
                toggle.OnClicked += InvokeWithBindingData;
            }
        }

        void InvokeWithBindingData()
        {
            // The value is read at click time, and a null value makes the context call a command
            // method with no arguments.
            m_context.Invoke(m_command, GetValue(m_targetPath));
        }

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
    }
}
