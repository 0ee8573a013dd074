/*
 * Holds the binder base class and a family of binders that map one bound value to one of two
 * looks. Binder finds the nearest BindingContext when it wakes, subscribes to it, and reads values
 * through it by path. It refreshes on enable and, when m_periodic is set, every frame.
 * BinaryBinder reads a bool and passes it to Apply, and its subclasses use that bool to choose a
 * color or a transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
	public abstract class BinaryBinder : Binder
	{
		[SerializeField] protected string m_targetPath;

		protected abstract void Apply(bool value);

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		public void Set(string path)
		{
			m_targetPath = path;
		}

		public override void Refresh()
		{
			// A null value reads as false, because GetValue<T> returns the default for null.
			Apply(GetValue<bool>(m_targetPath));
		}
	}

	/// <summary>
	/// インスペクタで指定したパスをバインドし、その値に従って装飾する
	/// 値がTrueの場合適用、Falseの場合は解除という風に動かす
	/// </summary>
	public class BinaryColorBinder : BinaryBinder
	{
        [SerializeField] private bool m_useAlpha = true;

		[SerializeField] private Color m_colorTrue;

		[SerializeField] private Color m_colorFalse;

		private tk2dBaseSprite m_sprite;


		private TextMesh m_text;

		private tk2dTextMesh m_spriteMesh;


		protected override void AwakeImpl()
		{
			m_sprite = base.GetComponent<tk2dBaseSprite>();
			m_text = base.GetComponent<TextMesh>();
			m_spriteMesh = base.GetComponent<tk2dTextMesh>();
		}

		protected override void Apply(bool value)
		{
			Color color = (!value) ? m_colorFalse : m_colorTrue;

            // With m_useAlpha off, only the RGB of the chosen color is applied and each target
            // keeps its current alpha.
            if (m_useAlpha)
            {
                if (m_sprite) m_sprite.color = color;
                if (m_text) m_text.color = color;
                if (m_spriteMesh) m_spriteMesh.color = color;
            }
            else
            {
                if (m_sprite) m_sprite.color = new Color(color.r, color.g, color.b, m_sprite.color.a);
                if (m_text) m_text.color = new Color(color.r, color.g, color.b, m_text.color.a);
                if (m_spriteMesh) m_spriteMesh.color = new Color(color.r, color.g, color.b, m_spriteMesh.color.a);
            }
        }
	}

    /// <summary>
	/// インスペクタで指定したパスをバインドし、その値に従って装飾する
    /// 値がm_checkNumと同じならば、Trueとして動く
	/// 値がm_checkNum以外ならばFalseと処理する
	/// </summary>
    public class BinaryColorCheckBinder : BinaryColorBinder
    {
        [SerializeField] private int m_checkNum;
        public override void Refresh()
        {
            // Reads the value as an int, so with m_checkNum set to 3 the result is true only when
            // the path yields 3; a null value converts to 0.
            Apply(GetValue<int>(m_targetPath) == m_checkNum);
        }
    }

	/// <summary>
	/// インスペクタで指定したパスのバインドを行い、その値に従って座標値を差し替える
	/// </summary>
	public class BinaryTransformBinder : BinaryBinder
	{
		[SerializeField] private Transform m_transTrue;

		[SerializeField] private Transform m_transFalse;

		protected override void Apply(bool value)
		{
			base.transform.Setup((!value) ? this.m_transFalse : this.m_transTrue, Vector3.zero);
		}
	}

	/// <summary>
	/// The subscription made in Awake lasts until OnDestroy, and hidePeriodic decides which of the
	/// context's two lists holds the binder.
	/// </summary>
	public abstract class Binder : MonoBehaviour
	{
        protected static Logger logger = new Logger("ui.binder");

        [SerializeField] protected bool m_periodic;
        [SerializeField] protected bool m_hidePeriodic;

        public bool hidePeriodic
        {
            get { return m_hidePeriodic; }
        }

        protected BindingContext m_context;

		protected virtual void Awake()
		{
		    // AwakeImpl runs before subscribing because Subscribe refreshes the binder at once,
		    // and Refresh relies on the components that AwakeImpl fetches.
		    using (new LoggingContext(this))
		    {
		        AwakeImpl();

		        m_context = gameObject.GetComponentInParents<BindingContext>();
		        if (m_context != null)
		        {
		            m_context.Subscribe(this);
		        }
		    }
		}

		protected virtual void AwakeImpl()
		{
		}

		protected virtual void OnDestroy()
		{
		    if (m_context != null)
		    {
		        m_context.Unsubscribe(this);
		    }
		}

		public virtual void Refresh()
		{
		}

		public abstract IEnumerable<string> GetTargets();

		protected object GetValue(string path)
		{
            using (new LoggingContext(this))
		    {
		        if (m_context == null)
		        {
		            // Without a context, the untyped read yields null.
		            return null;
		        }

                return m_context.GetValue(path);
		    }
		}

	    protected T GetValue<T>(string path)
	    {
	        using (new LoggingContext(this))
	        {
	            var value = m_context.GetValue(path);
	            if (value == null)
	            {
	                return default(T);
	            }

	            // Convert.ChangeType performs the conversion: a long 5 read as int comes back as
	            // 5, a value already of type T passes through, and a value that cannot be
	            // converted throws.
	            return (T) Convert.ChangeType(value, typeof (T));
	        }
	    }

		protected virtual void OnEnable()
		{
            try
            {
                using (new LoggingContext(this))
                {
                    // Exceptions from Refresh are caught and logged here and in Update rather than
                    // propagated.
                    Refresh();
                }
            }
            catch (Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                logger.Error("{0}", e);
            }
		}

	    private void Update()
	    {
	        try
	        {
                using (new LoggingContext(this))
                {
                    UpdateImpl();
                    // Periodic binders refresh themselves every frame, in addition to the
                    // refreshes the context sends them.
                    if (m_periodic)
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                logger.Error("{0}", e);
            }
	    }

        protected virtual void UpdateImpl()
        {
        }

        public virtual string GetBinderName()
        {
            // Strips the namespace prefix, so President.Binders.BadgeBinder becomes BadgeBinder.
            return GetType().ToString().Substring("President.Binders.".Length);
        }

	}
}
