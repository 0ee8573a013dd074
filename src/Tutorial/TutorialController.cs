/*
 * Runs tutorial instruction sets one at a time and gives them the helpers they drive. Commands
 * come from mission INSTRUCTION events, once Initialize subscribes, or from code through
 * ExecuteTutorial. Each is queued, and LateUpdate starts the next as the _ExecuteTutorial
 * coroutine only while processing is false and ActionSender is idle. The helpers lock and unlock
 * UI, grid input and features through one shared locker list, load talk characters into numbered
 * slots, show a single message panel, and pair tutorial arrows with registered receipters.
 * ClearTutorial undoes locks, arrows, talker and characters together; TutorialInstructionsEditor
 * parses a JSON TextAsset into Instructions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Models;
using President.Grid;
using President.Views;
using System;
using System.Linq;

namespace President.Tutorial
{
    public partial class TutorialController : SingletonBehaviour<TutorialController>
    {

        /// <summary>
        /// When false, Initialize subscribes nothing, so mission events never queue instructions;
        /// ExecuteTutorial calls from code still work.
        /// </summary>
        [SerializeField]
        private bool                                    m_enabled;

        [SerializeField]
        private TutorialArrow                           m_arrowPrefab;
		
		/// <summary>
		/// m_tempHand below holds the clone made by isFingerShow(true), which isFingerShow(false)
		/// destroys.
		/// </summary>
		[SerializeField]
		private GameObject                              m_FingerPrefab;
		
		private GameObject                              m_tempHand;

        [SerializeField]
        private PanelTutorialMessage                    m_tutorialMessagePanel;

        /// <summary>
        /// Set by Register and Unregister so matching runs once in the next LateUpdate instead of
        /// on every change.
        /// </summary>
        private bool                                    m_needTryMatch;

        /// <summary>
        /// Say and ResolveMessage both dereference this pack, so it must be set before either is
        /// called.
        /// </summary>
        private LangPack                                m_currentLangPack;

        public List<string>								storedMessages						= new List<string>();
        

        /// <summary>
        /// The only message panel on screen; SayDynamic destroys the previous one before cloning a
        /// new one.
        /// </summary>
        private PanelTutorialMessage                    m_talker;

        private readonly List<PanelTutorialMessage>     m_talkers                           = new List<PanelTutorialMessage>();

        /// <summary>
        /// Receipters and arrows below are paired by TryMatch, receipters in registration order.
        /// </summary>
        private readonly List<TutorialArrowReceipter>   m_receipters                        = new List<TutorialArrowReceipter>();

        private readonly List<TutorialArrow>            m_arrows                            = new List<TutorialArrow>();

        /// <summary>
        /// FIFO of events filled by AddEvent and drained by GetEvent.
        /// </summary>
        private Queue<TutorialEventType>                m_tutorialEvents                    = new Queue<TutorialEventType>();

		public List<GameObject> activePanelObjects = new List<GameObject>();

        /// <summary>
        /// LateUpdate starts no queued command while this is true; ClearTutorial resets it to
        /// false.
        /// </summary>
        public bool                                     processing                          { get; private set; }

        private readonly Queue<InstructionCommand>      m_queueInstruction                  = new Queue<InstructionCommand>();

        /// <summary>
        /// Every lock and unlock call in this class goes through this one list, so Cleanup can
        /// release all of them at once.
        /// </summary>
        private List<LockerController>                  m_lockerControllers                 = new List<LockerController>();

        private Panel                                   m_housePanel;

        /// <summary>
        /// A slot holds at most one character, since loading into a slot first destroys its
        /// occupant.
        /// </summary>
        private Dictionary<int, TalkChara.Character>    m_characters                        = new Dictionary<int, TalkChara.Character>();

        private bool                                    m_nowLoading;

        public SEHandle 								seHandle;

        private static readonly Logger                  logger                              = new Logger("president.tutorial.tutorial_controller");
        #region SceneDef
        public President.Models.Defs.SceneDef currentScene {get; set;}
        #endregion

        public List<LockerController> lockerControllers { get { return m_lockerControllers; } }

        #region building
        public Building m_selectedBuilding;

        public Building selectedBuilding
        {
            get { return m_selectedBuilding; }
            set { m_selectedBuilding = value; }
        }
        #endregion
        /// <summary>
        /// Looked up on each access, so the SpotlightController must sit on this same GameObject.
        /// </summary>
        public SpotlightController spotlight 
        {
            get{return GetComponent<SpotlightController>();}
        }

        /// <summary>
        /// Keeps an instruction set together with its optional start and completion callbacks while
        /// it waits in the queue.
        /// </summary>
        private class InstructionCommand
        {
            public readonly IInstructionsProvider   m_instructions;

            public readonly Action                  m_onStart;

            public readonly Action<bool>            m_onComplete;

            public InstructionCommand(IInstructionsProvider ins, Action start, Action<bool> complete)
            {
                m_instructions      = ins;
                m_onStart           = start;
                m_onComplete        = complete;
            }
        }

        /// <summary>
        /// Reads Instance, then leaves the object inactive until Acquire turns it on.
        /// </summary>
        protected void Awake()
        {
            var instance = SingletonBehaviour<TutorialController>.Instance;
            //// Panelがアクティベートされる関係でTutorialController初期化タイミングが遅れてた対策
            //ここで強制的にDisable状態にする
            gameObject.SetActive(false);
        }

        public void Acquire()
        {
            //// Panelがアクティベートされる関係でTutorialController初期化タイミングが遅れてた対策
            //これはInitalize()より前に呼ばれることがあるのでTutorialController内で使うデータの初期化に使えない気がする
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Each call adds another handler, so calling it twice delivers every mission event twice.
        /// </summary>
        public void Initialize(Session session)
        {
            if(m_enabled)
            {
                session.user.missions.OnEvent += MissionEventHundler;
            }
        }

        public void MissionEventHundler(President.Models.Missions.Event evt)
        {
            // Events of any other type are ignored.
            if(evt.type == President.Models.Missions.EventType.INSTRUCTION)
            {
                ExecuteInstruction(evt.instructions);
            }
        }

        public void ExecuteInstruction(Instructions insts)
        {
            ExecuteInstruction(insts, null, null);
        }

        public void ExecuteInstruction(Instructions insts, Action onStart, Action<bool> onComplete)
        {
            ExecuteTutorial(insts, onStart, onComplete);
        }

        public void ExecuteTutorial(IInstructionsProvider def)
        {
            ExecuteTutorial(def, null, null);
        }

        //// コードからTutorialを実行する
        public void ExecuteTutorial(IInstructionsProvider def, Action onStart, Action<bool> onComplete)
        {
            // A null provider is dropped without calling onComplete.
            if(def == null)
            {
                return;
            }

            m_queueInstruction.Enqueue(new InstructionCommand(def, onStart, onComplete));

            // Calling LateUpdate now lets the command start in this frame when nothing is
            // processing and ActionSender is idle; otherwise it waits for a later frame.
            LateUpdate();
        }

        public void ClearTutorial()
        {
            Cleanup();//Tutorial終了時の各種開放処理を行う
            UnlockAllFeature();
            ClearArrow();
            // The new-mission list is emptied, so CommonMissionInstructions finds nothing to queue
            // afterwards.
            UserModel userModel = Session.current.user;
            userModel.InvokeEvents();
            userModel.SetDirty(true,true);
            userModel.missions.ClearNewMissionList();
            // Lets LateUpdate start the next queued command.
            processing = false;
            Session.current.Purge();
            ShutUp();
            // This ends every coroutine this controller started, including a running instruction
            // sequence, so it comes before the fade-out, whose delayed destroy it would end too.
            StopAllCoroutines();
            FadeoutDestroyAllAnimate();
        }

        public string ResolveMessage(LangEntry.Ref entry)
        {
            return m_currentLangPack.Get(entry.id);
        }

        //GameUIのボタンをロック
        private void Prepare(IInstructionsProvider def)
        {
            if(def.lockGameUIButtons)
            {
                foreach (GameUIElement.Behaviour ui in System.Enum.GetValues(typeof(GameUIElement.Behaviour)))
                {
                    // Every Behaviour whose enum name begins with "BTN_" is locked; the rest stay
                    // as they are.
                    if(System.Enum.GetName(typeof(GameUIElement.Behaviour),ui).ToString().StartsWith("BTN_"))
                    {
                        LockGameUIElement(ui);
                    }
                }
            }
        }

        public void ActionSenderLocker(bool isLock)
        {
            if (isLock)
            {
                LockerControllerExtensions.Lock(m_lockerControllers, ActionSender.Instance);
            }
            else
            {
                LockerControllerExtensions.Unlock(m_lockerControllers, ActionSender.Instance);
            }
        }
        //エクセルで指定した全要素を開放するメソッド
        private void Cleanup()
        {
            //　GameUI,GridInput,Featureのロック開放
            LockerControllerExtensions.UnlockAll(m_lockerControllers);
            
            // UnlockAll released every entry in the shared list, so feature locks are gone too and
            // the construct button is refreshed.
            GameUI.Instance.ConstructButton.Refresh();

            spotlight.Clear();
        }

        //  EXCELでロックを解除する指定された場合Unlockメソッドを呼び出す
        //GridInputのロック開放メソッド
        public void LockGridInput()
        {
            LockerControllerExtensions.Lock(m_lockerControllers, GridInput.Instance);
        }

        public void UnlockGridInput()
        {
            LockerControllerExtensions.Unlock(m_lockerControllers, GridInput.Instance);
        }
        //GameUIのロック開放メソッド
        public void LockGameUI()
        {
            LockerControllerExtensions.Lock(m_lockerControllers, GameUI.Instance);
        }

        public void UnlockGameUI()
        {
            LockerControllerExtensions.Unlock(m_lockerControllers, GameUI.Instance);
        }
        // GameUIの各エレメントに対してロックをかける処理
        public void LockGameUIElement(GameUIElement.Behaviour behaviour)
        {
            LockerControllerExtensions.Lock(m_lockerControllers, GameUI.Instance.GetVisibilityController(behaviour));
        }

        public void UnlockGameUIElement(GameUIElement.Behaviour behaviour)
        {
            LockerControllerExtensions.Unlock(m_lockerControllers, GameUI.Instance.GetVisibilityController(behaviour));
        }
        //  Featureのロック開放
        public void LockFeature(FeatureType type)
        {
            LockerControllerExtensions.Lock(m_lockerControllers, GridFacade.Instance.features[type]);
            GameUI.Instance.ConstructButton.Refresh();
        }

        public void LockAllFeature()
        {
            foreach (FeatureType feature in System.Enum.GetValues(typeof(FeatureType)))
            {
                // Only features whose ShouldLockAutomatically is true are locked; UnlockAllFeature
                // skips the same ones, so the two calls mirror each other.
                if (feature.ShouldLockAutomatically() == false)
                    continue;

                LockerControllerExtensions.Lock(m_lockerControllers, GridFacade.Instance.features[feature]);
            }
            GameUI.Instance.ConstructButton.Refresh();
        }
        public void UnlockFeature(FeatureType type)
        {
            LockerControllerExtensions.Unlock(m_lockerControllers, GridFacade.Instance.features[type]);
            GameUI.Instance.ConstructButton.Refresh();
        }

        public void UnlockAllFeature()
        {
            foreach (FeatureType feature in System.Enum.GetValues(typeof(FeatureType)))
            {
                if (feature.ShouldLockAutomatically() == false)
                    continue;

                LockerControllerExtensions.Unlock(m_lockerControllers, GridFacade.Instance.features[feature]);
                GameUI.Instance.ConstructButton.Refresh();
            }
            GameUI.Instance.ConstructButton.Refresh();
        }

        //キャラクター生成処理
        private IEnumerator CreateCharacterImpl(MessagePresenter presenter, int slot, Action<TalkChara.Character> onComplete)
        {
            // The slot is emptied before loading, and the new character takes it only once the
            // asset arrives.
            m_nowLoading = true;
            DestroyCharacter(slot);
            
            string path;
            // PENNY and BILLBANKS map to their own resource names under TalkCharacters/, and every
            // other presenter maps to a shared default.
            switch(presenter)
            {
            case MessagePresenter.PENNY:
                path = "Elizabeth_test";
                break;
            case MessagePresenter.BILLBANKS:
                path = "BB";
                break;
            default:
                path = "Talkman";
                break;
                
            }
            var req = Resources.LoadAsync("TalkCharacters/" + path);
            yield return req;
            
            // With no asset the coroutine ends here, and onComplete is never called.
            if(req.asset == null)
            {
                yield break;
            }
            
            TalkChara.Character chara = ((GameObject)Instantiate(req.asset)).GetComponent<TalkChara.Character>();
            m_characters[slot] = chara;
            // Fade calls act on this Animator, so they affect the most recently created character,
            // whatever its slot.
            m_characterPrefab = chara.GetComponentInChildren<Animator>();	//フェードアウト・インを制御するためアニメーションを取得

            if(onComplete != null)
            {
                onComplete(chara);
            }
            m_nowLoading = false;
        }
        
        public void CreateCharacter(MessagePresenter presenter, int slot, Action<TalkChara.Character> onComplete)
        {
            StartCoroutine(CreateCharacterImpl(presenter, slot, onComplete));
        }
        
        public TalkChara.Character GetCharacter(int slot)
        {
            // An empty slot yields null instead of throwing.
            if (!m_characters.ContainsKey(slot))
            {
                return null;
            }
            return m_characters[slot];
        }
        #region Fadeout/in and Destroy Animation Character
        public void CharacterAnimate(bool isFadeIn)
        {
            // Only FadeoutDestroyAllAnimate checks m_characterPrefab for null; the other fade
            // methods need a character created first.
            m_characterPrefab.Play((isFadeIn) ? "FadeInPenny" : "FadeOutPenny");
        }
        public void CharacterAnimateRight(bool isFadeIn)
        {
            m_characterPrefab.Play((isFadeIn) ? "FadeInRightPenny" : "FadeOutRightPenny");
        }
        
        public void FadeoutDestroyAnimate(int slot)
        {
            m_characterPrefab.Play("FadeOutPenny");
            // The slot is indexed directly, so it must be occupied when this is called.
            StartCoroutine(DestroyCharacterDelay(slot));
        }
        
        public void FadeoutDestroyAllAnimate()
        {
            if(m_characterPrefab != null)
            {
                m_characterPrefab.Play("FadeOutPenny");
            }
            StartCoroutine(DestroyAllCharacterDelay());
        }
        
        private Animator m_characterPrefab;
        #endregion
        
        public void DestroyCharacter(int slot)
        {
            // The slot is removed even when its object was already destroyed.
            if(m_characters.ContainsKey(slot))
            {
                if (m_characters[slot] != null)
                {
                    Destroy(m_characters[slot].gameObject);
                }
                m_characters.Remove(slot);
            }
        }

        public void StopFastforward(float stopTime,Buildings buildings)
        {
            // Fast-forward stops for the given buildings after stopTime seconds, unless
            // StopAllCoroutines runs first.
            StartCoroutine(StopFastforwardPeople(stopTime, buildings));
        }
        
        public void Say(MessagePresenter presenter, string msg, bool dontWait, bool isRight, int slot, bool isSpeak, float weight)
        {
            // msg here is a language-pack key; SayDynamic takes the text as given.
            SayDynamic(presenter, m_currentLangPack.Get(msg), dontWait, isRight, slot, isSpeak, weight);
        }

        public void SayDynamic(MessagePresenter presenter, string msg, bool dontWait, bool isRight, int slot, bool isSpeak, float weight)
        {
            if(m_talker)
            {
                Destroy(m_talker.gameObject);
            }
            // The clone is parented to the overlay UI camera, and its anchor is bound to that
            // camera so it lays out against the overlay view.
            m_talker = Instantiate(m_tutorialMessagePanel);
            m_talker.transform.parent = UICamera.Instance.OverlayCamera.transform;
            m_talker.transform.position = new Vector3(34, -10011.55f, 0);
            m_talker.GetComponentInChildren<tk2dCameraAnchor>().AnchorCamera = UICamera.Instance.OverlayCamera.camera;
            m_talker.isRight = isRight;
            m_talker.dontWait = dontWait;//falseだったらボタンが押せなくなる
            // Variables in the text are expanded before the panel shows it.
            m_talker.Say(presenter, VariableExpander.defaultExpander.Expand(msg), this, slot, isSpeak, weight);
            removeFirstTalker();
            talkerAnimationStart();
        }

        public bool SaySkip()
        {
            // With no talker, or one destroyed by ShutUp, there is nothing to skip, so this
            // returns false.
            if(m_talker == null)
            {
                return false;
            }
            return m_talker.SaySkip();
        }

        public void ShutUp()
        {
            if(m_talker)
            {
                Destroy(m_talker.gameObject);
            }
        }

        public void GrayOutAnimation()
        {
            // Needs a child named "bg" whose Animator has a GrayOut state.
            transform.FindChild("bg").GetComponent<Animator>().Play("GrayOut");
        }
        
        public void ShowPanel(string panelName)
        {
            m_housePanel = PanelManager.Instance.Show<Panel>(panelName);
        }
        
        public void HidePanel(string panelName)
        {
            Panel panel = PanelManager.Instance.GetPanel(panelName);
            if (panel != null)
            {
                panel.Hide();
            }
        }

        public void GenerateFieldRange(Vector2 pos, Color color, Vector2 shape)
        {
        }
        
        public void GenerateArrow(Defs.ArrowInstruction inst)
        {
            TutorialArrow arrow = Instantiate(m_arrowPrefab) as TutorialArrow;
            arrow.Setup(inst);
            m_arrows.Add(arrow);

            // Matching at once lets an already registered receipter take the new arrow in this
            // frame.
            TryMatch();
        }

		public void isFingerShow(bool isShow)
		{
			if(isShow)
			{
				m_tempHand = Instantiate(m_FingerPrefab) as GameObject;
			}
			else
			{
				Destroy(m_tempHand);
			}
		}

        public void Unreceipt(TutorialArrow arrow)
        {
        }

        public void ClearArrow()
        {
            // Each arrow's GameObject is destroyed as the list is emptied.
            m_arrows.Clear(x => Destroy(x.gameObject));
        }

        //チュートリアル進行時に矢印を作る対象を作成するとmgr登録される
        public void Register(TutorialArrowReceipter receipter)
        {
            m_receipters.Add(receipter);
            m_needTryMatch = true;

        }

        //チュートリアル終了時に矢印を作る対象を解除するとmgr登録解除される
        public void Unregister(TutorialArrowReceipter receipter)
        {
            m_receipters.Remove(receipter);
            m_needTryMatch = true;
        }

        /// <summary>
        /// Each call does two things: pending arrow matching, then starting at most one queued
        /// command.
        /// </summary>
        private void LateUpdate()
        {
            if(m_needTryMatch)
            {
                TryMatch();
                m_needTryMatch = false;
            }

            if (!processing && ActionSender.Instance.isWorking == false && m_queueInstruction.Any())
            {
                InstructionCommand command = m_queueInstruction.Dequeue();
                StartCoroutine(_ExecuteTutorial(command.m_instructions, command.m_onStart, command.m_onComplete));
            }
        }

        /// <summary>
        /// Drops commands that have not started; one already running continues.
        /// </summary>
        public void Purge()
        {
            m_queueInstruction.Clear();
        }

        public void removeFirstTalker()
        {
            // Drops the oldest entry once two or more are held.
            if(2 <= m_talkers.Count)
            {
                m_talkers.RemoveAt(0);
            }
        }
        #region TextBox動き作成用
        public void talkerAnimationStart()
        {
            if(1 < m_talkers.Count)
            {
            }
        }
        #endregion
        private IEnumerator DestroyCharacterDelay(int slot)
        {
            // The slot is freed before the wait, so GetCharacter returns null for it right away
            // and a new character may take it.
            GameObject toDestroy = m_characters[slot].gameObject;
            m_characters.Remove(slot);
            yield return new WaitForSeconds(2.0f);
            // Skips an object that something else destroyed during the two seconds.
            if(toDestroy)
            {
                Destroy(toDestroy);
            }
        }
        
        private IEnumerator DestroyAllCharacterDelay()
        {
            // Snapshots the objects and clears the map first, so characters created during the
            // wait are not destroyed.
            List<GameObject> charas = new List<GameObject>();
            foreach(var chara in m_characters)
            {
                charas.Add(chara.Value.gameObject);
            }
            m_characters.Clear();
            
            yield return new WaitForSeconds(2.0f);
            if(charas.Count > 0)
            {
                foreach(GameObject chara in charas)
                {
                    Destroy(chara);
                }
            }
        }

        private IEnumerator StopFastforwardPeople(float time,Buildings buils)
        {
            yield return new WaitForSeconds(time);
            GridFacade.Instance.currentUser.StopFastForward(buils);
        }

        // Excelで設定できない固定のチュートリアルが開始時に動く処理
        private void CommonMissionInstructions()
        {
            // Queues the shared instruction asset only when a session exists and has new missions.
            if (Session.current != null && Session.current.user.missions.newMissionsList.Any())
            {
                Instructions instruction = SerializableAsset<Instructions>.Get("COMMON_MISSION_CREATE_INSTRUCTION");
                ExecuteInstruction(instruction);

            }
        }


        /// <summary>
        /// Each arrow not yet receipted goes to the first receipter whose Match accepts its
        /// instruction. One receipter can take several arrows, and an arrow with no match waits for
        /// the next run.
        /// </summary>
        private void TryMatch()
        {
            foreach(TutorialArrow arrow in m_arrows)
            {
                if(arrow.receipted)
                {
                    continue;
                }
                
                foreach(TutorialArrowReceipter receipter in m_receipters)
                {
                    if(!receipter.Match(arrow.inst))
                    {
                        continue;
                    }
                    receipter.Receipt(arrow);
                    break;
                }
            }
        }

        public void AddEvent(TutorialEventType e)
        {
            m_tutorialEvents.Enqueue(e);
        }

        public bool HasEvent
        {
            get { return m_tutorialEvents.Count > 0; }
        }

        /// <summary>
        /// Returns null on an empty queue, so callers can poll without checking HasEvent first.
        /// </summary>
        public TutorialEventType? GetEvent()
        {
            if(m_tutorialEvents.Count > 0)
            {
                return m_tutorialEvents.Dequeue();
            }
            return null;

        }
        public bool IsCurrentScene(President.Models.Defs.SceneDef def)
        {
            // False when no scene is set; otherwise compares with ==.
            if(currentScene != null && currentScene == def)
            {
                return (true);
            }
            return (false);
        }

    }

	/// <summary>
	/// Each read of parsedInstructions deserializes the assigned TextAsset afresh, so asset edits
	/// show at once and every read builds a new object.
	/// </summary>
	public class TutorialInstructionsEditor : MonoBehaviour
	{
		[SerializeField]
		private TextAsset	m_instructions;

		public TextAsset source
		{
			get { return m_instructions; }
		}

		public Instructions parsedInstructions
		{
			get { return Serializer.jsonSerializer.Deserialize<Instructions>(m_instructions.text); }
		}
	}
}
