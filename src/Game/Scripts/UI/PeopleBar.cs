/*
 * Animates a population counter, level number and level progress bar from one population to
 * another over m_countUpTime seconds, shaped by m_countUpCurve. Initialize must run first: it
 * picks the level definition, snaps every stored population to the given value and draws once.
 * UpdatePopulation then restarts the timer from the count currently on screen. While a count-up
 * runs, Update holds a lock on Main's event queue and releases it once the timer passes the
 * duration or the component is disabled. SetValue turns the interpolated value into text and bar
 * values and records them for the public getters.
 */
using UnityEngine;

using Game.Scripts.UI;


using President.Models.Defs;
using President;
using President.App;
using President.Views;

using President.Models.Apis;

// 人口の進行度を表したバー
namespace Game.Scripts.UI {
    public class PeopleBar : MonoBehaviour
    {
		[SerializeField]
		protected tk2dTextMesh m_nextPeople;
		[SerializeField]
		protected tk2dTextMesh m_currentPeople;
		/// <summary>
		/// Captured in Initialize and written back every frame by Update, which pins the
		/// current-count text at its starting local position.
		/// </summary>
		private Vector3 m_currentPeoplePos;
		[SerializeField]
		protected tk2dTextMesh m_level;
		[SerializeField]
		protected ProgressBar m_bar;
		[SerializeField]
		protected float m_countUpTime = 1.0f;					// 変化完了にかかる時間
		[SerializeField]
		protected AnimationCurve m_countUpCurve;					// 変化のアニメーションカーブ

		private President.Models.Defs.LevelDef m_displayLevel;
        private float m_displayPopulation;
		// 更新中はイベントキューをロックする
		private Locker m_locker;

		/// <summary>
		/// Elapsed seconds of the running count-up; only a value above m_countUpTime counts as
		/// idle.
		/// </summary>
		private float m_time;
		private long m_fromPopulation;
		private long m_toPopulation;
		/// <summary>
		/// Keeps Update from calling SetValue before Initialize has set m_displayLevel.
		/// </summary>
		private bool initialized = false;
		private long m_currentPeopleNum;
		private long m_nextPeopleNum;

		/// <summary>
		/// 現在表示している人口
		/// </summary>
		public long currentPeople {
			get { return m_currentPeopleNum; }
		}

		/// <summary>
		/// 次のレベルまでに必要とする人口
		/// </summary>
		public long nextPeople {
			get { return m_nextPeopleNum; }
		}

		// 人口のバーの初期化
		public void Initialize(int level, long population)
        {
			this.m_displayLevel = Def<President.Models.Defs.LevelDef>.Get(level);
            this.m_displayPopulation = population;

			m_currentPeopleNum = population;
			m_fromPopulation = population;
			m_toPopulation = population;

			m_currentPeoplePos = m_currentPeople.transform.localPosition;

			initialized = true;
			// Starting at the full duration makes SetValue show m_toPopulation exactly; Update
			// still runs one more step, briefly taking the lock, before going idle.
			m_time = m_countUpTime;
			this.SetValue ();

		}
		// 人口を更新する
		public void UpdatePopulation(long population) {
			// A repeated target leaves the running animation alone; a new one starts from the
			// number shown now, so an interrupted count-up continues without jumping back.
			if (m_toPopulation == population)
				return;
			m_time = 0;
			m_fromPopulation = m_currentPeopleNum;
			m_toPopulation = population;
		}

		protected void Update () {
			this.m_currentPeople.transform.localPosition = m_currentPeoplePos;
			// Without an event queue nothing can be locked, so the animation does not advance.
			if (SingletonBehaviour<Main>.Instance.eventQueue == null)
			{
				return;
			}
			if (m_time > m_countUpTime) {
				if (m_locker != null) {
					m_locker.Unlock();
					m_locker = null;
				}
				return;
			}

			// The lock is taken once per count-up and held until the time check above releases it.
			if (m_locker == null) {
				m_locker = SingletonBehaviour<Main>.Instance.eventQueue.Lock();
			}

			m_time += Time.deltaTime;
			// With m_countUpTime 1.0, m_time 0.25 and a linear curve, factor is 0.25, so 1000 to
			// 2000 displays 1250; Mathf.Lerp clamps the factor to 0..1.
			float factor = m_countUpCurve.Evaluate(m_time / m_countUpTime);
			m_displayPopulation = Mathf.Lerp (m_fromPopulation, m_toPopulation, factor);

			if (initialized) {
				this.SetValue ();
			}
		}

		protected void OnDisable () {
			if (m_locker != null) {
				m_locker.Unlock();
				m_locker = null;
			}
		}
		/// <summary>
		/// 人口バーの表示を更新する
		/// </summary>
		private void SetValue()
        {
			// When GetNextLevel returns null, the current level is its own target, which makes the
			// bar total 0.
			var next = this.m_displayLevel.GetNextLevel() ?? this.m_displayLevel;
			// Moves up at most one level per call; a count-up crossing several thresholds climbs
			// one level per frame.
			if (next.people <= this.m_displayPopulation)
            {
                this.m_displayLevel = next;
				next = this.m_displayLevel.GetNextLevel() ?? this.m_displayLevel;
			}
			// The bar covers only the current level: with the level at 1000, the next at 3000 and
			// 1500 shown, Total is 2000 and Current is 500.
			long _next = next.people - this.m_displayLevel.people;
			float _current = this.m_displayPopulation - this.m_displayLevel.people;

			long _population = (long)Mathf.Round(m_displayPopulation);

			// The displayed value is a float, so large counts lose precision; once the time is up
			// the exact long target is shown instead.
			if (m_time >= m_countUpTime) {
				_population = m_toPopulation;
			}
			else {
				// Rounding could step outside the range between the two populations, so the shown
				// count is clamped to it for both rising and falling changes.
				if (m_fromPopulation < m_toPopulation) {
					if (_population < m_fromPopulation) {
				        _population = m_fromPopulation;
					}
					if (_population > m_toPopulation) {
						_population = m_toPopulation;
					}
				}
				else {
					if (_population > m_fromPopulation) {
						_population = m_fromPopulation;
					}
					if (_population < m_toPopulation) {
						_population = m_toPopulation;
					}
				}
			}

			this.m_nextPeople.SetText("/" + NumericValueFormatter.FormatNumericSeparatorForGameUI(next.people));
			this.m_currentPeople.SetText(NumericValueFormatter.FormatNumericSeparatorForGameUI(_population));
			this.m_level.SetText(this.m_displayLevel.id.ToString());

            this.m_bar.Total = _next;
            this.m_bar.Current = _current;
            this.m_bar.UpdateProgress();

			// UpdatePopulation starts its next count-up from m_currentPeopleNum.
			m_currentPeopleNum = _population;
			m_nextPeopleNum = next.people;

		}
    }
}
