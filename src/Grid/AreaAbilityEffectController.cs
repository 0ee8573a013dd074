/*
 * Shows area-ability effects on the grid. HandleEvent creates a FieldRangeEffect for each
 * non-empty area on CREATE, optionally with a progress bar refreshed every second, tracks it by
 * the model's hash, and destroys it on DELETE or destroys all of them on DELETE_ALL. The abstract
 * base gives handlers a logger, the GridFacade on the same object and the grid camera singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Models;
using System.Linq;

namespace President.Grid {
	public abstract class AreaAbilityEventHandler : MonoBehaviour {
		public abstract void HandleEvent(AreaAbilities.Event evt);

		protected static Logger logger = new Logger("ingame.grid");
		protected GridFacade facade {
			get {
				// Looked up with GetComponent on every access.
				return GetComponent<GridFacade>();
			}
		}
		protected GridCamera gridCamera {
			get {
				return GridCamera.Instance;
			}
		}
	}
    /// <summary>
    /// ゲージエフェクトを管理する
    /// </summary>
    public class AreaAbilityEffectController : AreaAbilityEventHandler {
		#region inspector settings
		[SerializeField]
		protected TimeProgressBar m_progressBar = default(TimeProgressBar);
		#endregion

		Dictionary<string, FieldRangeEffect> m_areaAbilityEffectList = new Dictionary<string, FieldRangeEffect>();
        
        /// <summary>
        /// エフェクトを表示する
        /// </summary>
        /// <param name="evt">The evt.</param>
		public override void HandleEvent(AreaAbilities.Event evt) {
			// An event type of 0 is handled like CREATE.
			if(evt.type == AreaAbilities.EventType.CREATE || evt.type == 0) {
				if(!evt.model.area.EqualArea(RectArea.Empty)) {
					var areaAbilityEffect = (Instantiate(Resources.Load("Common/FieldRangeEffect")) as GameObject).GetComponent<FieldRangeEffect>();
					areaAbilityEffect.Setup(evt.model.area, evt.model.effectColor.color, FieldRangeEffect.Type.GOOD);
					// Dictionary.Add throws if the same hash is created twice without a DELETE in
					// between.
					m_areaAbilityEffectList.Add(evt.model.hash, areaAbilityEffect);

					if(evt.model.showProgressBar) {
						var progressBar = UnityUtils.Instantiate(m_progressBar);
						progressBar.transform.parent = areaAbilityEffect.transform;
						progressBar.transform.UpdateLocalPosition(ProgressPosition(evt.model.area));
						progressBar.type = TimeProgressBar.ProgresType.TIME;
						// The coroutine runs on the bar itself, so it stops when the bar is
						// destroyed along with its effect.
						progressBar.StartCoroutine(StartProgress(evt.model, progressBar));
					}
				}
			}
			else if(evt.type == AreaAbilities.EventType.DELETE) {
				if(!evt.model.area.EqualArea(RectArea.Empty)) {
					FieldRangeEffect areaAbilityEffect;
					if(m_areaAbilityEffectList.TryGetValue(evt.model.hash, out areaAbilityEffect)) {
						// Unity's bool check skips effects that were already destroyed. The entry
						// is removed from the dictionary.
						if(areaAbilityEffect) 
							Destroy(areaAbilityEffect.gameObject);
						m_areaAbilityEffectList.Remove(evt.model.hash);
					}
				}				
			}
			else if(evt.type == AreaAbilities.EventType.DELETE_ALL) {
				foreach(var areaAbilityEffect in m_areaAbilityEffectList.Values.ToArray()) {
					if(areaAbilityEffect)
						Destroy(areaAbilityEffect.gameObject);
				}
				m_areaAbilityEffectList.Clear();
			}
		}

		IEnumerator StartProgress(AreaAbilityModel model, TimeProgressBar progressBar) {
			while(true) {
				// Passes the total duration and the elapsed time, both measured from startedAt.
				progressBar.SetProgressBar(model.completedAt - model.startedAt, TimeProvider.time - model.startedAt);
				yield return new WaitForSeconds(1f);
			}
		}

		Vector3 ProgressPosition(RectArea area) {
			// Centers the bar over the area: half of (width-1) steps along offsetX plus (height-1)
			// steps along offsetY; e.g. a 3x1 area gives exactly offsetX.
			float sumX = ((area.width - 1) * GridFacade.offsetX.x + (area.height - 1) * GridFacade.offsetY.x) / 2f;
			float sumY = ((area.width - 1) * GridFacade.offsetX.y + (area.height - 1) * GridFacade.offsetY.y) / 2f;
			return new Vector3(sumX, sumY, -3000f);
		}
    }
}
