/*
 * Builds one tab per tournament and routes each tab's play and info presses into this list's own
 * commands, storing the pressed tab's tournament in selectedTournament first. On play, a tutorial
 * instruction looked up by the tournament's key is run if one exists, otherwise OnForward fires.
 */
using System.Linq;
using System.Collections.Generic;
using President.Models;
using UnityEngine;
using System;
using President.Models.Defs;
using President.Tutorial;

namespace President.ViewModels
{
	public class BattleListViewModel : BasicViewModel
	{
		// 選択したTournamentを入れる
		public TournamentModel selectedTournament { get; private set; }
		public List<BattleTabViewModel> battles { get; private set; }

		// 対戦開始アニメーションが再生し終えた時のデリゲート
		public Action onPlayStartComplete;

		public BattleListViewModel(IEnumerable<TournamentModel> tournament)
		{
			battles = tournament.Select(tour => new BattleTabViewModel(tour, this)).ToList();

			foreach (var t in battles) {
				// Each handler captures its own tab through this local.
				var tour = t;

				t.OnPlay += () => {
					selectedTournament = tour.model;

					// バトル開始が押されたら、キューにinstructionの実行を入れる
					var instruction = SerializableAsset<Instructions>.Get(selectedTournament.instructionKey);
					// With an instruction, OnForward is not called; onPlayStartComplete fires
					// right after the instruction is executed, if a handler is set.
					if (instruction != null) {
						TutorialController.Instance.ExecuteInstruction(instruction);
						if (onPlayStartComplete != null) {
							onPlayStartComplete();
						}
					}
					else {
						// ないなら進む
						OnForward();
					}
				};

				t.OnInfo += () => {
					selectedTournament = tour.model;
					OnInfo ();
				};
			}
		}

		public bool IsShowDeckEditButton {
			get {
				return SceneDef.Get ("TUTORIAL_PVP_UNLOCK_INSTRUCTION").IsFinish (Session.current.user);
			}
		}

		public Command OnForward = () => { };

		public Command OnInfo = () => { };

		public Command OnDeckEdit = () => { };
	}

}
