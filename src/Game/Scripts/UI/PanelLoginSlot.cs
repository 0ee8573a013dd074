/*
 * Drives a login slot-machine panel: Setup builds one item view model per building skill and gives
 * the same list to every reel, Spin starts all reels, and Stop lands one reel on a given skill.
 * Alongside the reels, SetCharacter caches a character and its Animator. SetText then shows an
 * expanded message in the speech box and brings the character in with body, face and voice cues.
 * Speak switches the Animator into a talking state, and SetEndSpeak reverts it once the speech box
 * stops speaking. SetCharacter has to run before SetText for the character to appear.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using President.Grid.Slot;
using President.Models.Defs;
using President.App.MainStates;
using President.TalkChara;
using President.Models;
using President.ViewModels;

namespace Game.Scripts.UI
{
	public class PanelLoginSlot : Panel
	{
		/// <summary>
        /// スロットのリール
        /// </summary>
		[SerializeField] protected SlotReel[] m_reels = null;

		[SerializeField] protected TextSpeechBox m_textSpeechBox = null;

		[SerializeField] protected Animator m_messageBaloonAnimator = null;

		[SerializeField] protected GameObject m_messageRoot = null;

        LoginSlotModel m_model = null;
        /// <summary>
        /// Set by SetCharacter; while it is null, SetText shows only the message and HideCharacter
        /// does nothing.
        /// </summary>
        Character m_character = null;
        Animator m_characterAnimator = null;

        /// <summary>
        /// パネルのセットアップ
        /// </summary>
        /// <param name="model">ログインスロットのモデル</param>
        public void Setup(LoginSlotModel model)
		{
            m_model = model;
            // Each building contributes its active skill, so the reel strip has one entry per
            // building, in the model's order.
            List<ViewModel> viewModelList = model.buildings.Select(s => new LoginSlotItemViewModel(s.activeSkill)).ToList().Cast<ViewModel>().ToList();
            foreach (var reel in m_reels)
            {
				reel.Setup(viewModelList);
            }
            // The balloon stays hidden until SetText first shows a message.
            m_messageBaloonAnimator.gameObject.SetActive(false);
        }

		public void SetCharacter(Character chara)
        {
            m_character = chara;

            if (m_character == null) return;

            m_character.gameObject.SetActive(true);

            // The character is briefly activated because GetComponentInChildren skips inactive
            // objects by default; it is deactivated again so it stays hidden until SetText.
            m_characterAnimator = m_character.GetComponentInChildren<Animator>();

            m_character.gameObject.SetActive(false);
        }

		public void HideCharacter()
        {
            if (m_character == null) return;
            m_characterAnimator.Play("FadeOutPenny");
        }

		public void SetText(string message, string bodyAnim, string faceAnim, string voice)
        {
            m_textSpeechBox.SetText(VariableExpander.defaultExpander.Expand(message), false, false);
            // Speak runs before the character is activated and acts only when SetCharacter cached
            // an Animator.
            Speak(0.8f);
            m_messageBaloonAnimator.gameObject.SetActive(true);
            m_messageBaloonAnimator.SetBool("isLeft", true);
			m_messageRoot.transform.position = new UnityEngine.Vector3(34, -10033, 0);
            // Without a character only the message is shown.
            if (m_character == null) return;
            m_character.gameObject.SetActive(true);
            m_character.SetDirection(false);
            m_character.SetPosition(new UnityEngine.Vector2(-1.25f, -1));
            m_characterAnimator.Play("FadeInPenny");
            m_character.motionAnimator.CrossFade(bodyAnim, 0.2f);
            var layerNum = m_character.GetAnimationLayerIndex("Expression");
			// GetAnimationLayerIndex returns a nullable index, so the face animation plays only
			// when an "Expression" layer exists.
			if (layerNum != null)
			{
                m_character.motionAnimator.Play(faceAnim, layerNum.Value);
			}
            m_character.PlayVoice(voice);
        }

		public void Spin()
		{
			foreach (var reel in m_reels)
			{
                reel.Play();
			}
        }

		public void Stop(int index, BuildingActiveSkill skill)
		{
			var viewModel = new LoginSlotItemViewModel(skill);
            // index must be a valid position in m_reels; the reel gets a fresh view model for the
            // skill it should land on.
            m_reels[index].Stop(viewModel);
        }

        void Speak(float weight)
        {
            if (m_textSpeechBox == null)
            {
                return;
            }

            if (m_characterAnimator == null)
            {
                return;
            }

            // -1 marks that no layer is named "Speak"; without one, Speak leaves the Animator
            // untouched and starts no coroutine.
            int speakLayerIndex = -1;
            for (int i = 0; i < m_characterAnimator.layerCount; i++)
            {
                if (m_characterAnimator.GetLayerName(i) == "Speak")
                {
                    speakLayerIndex = i;
                    break;
                }
            }

            if (speakLayerIndex == -1)
            {
                return;
            }

            m_characterAnimator.SetBool("Idoling", false);
            m_characterAnimator.SetLayerWeight(speakLayerIndex, weight);

            // Random.Range with int bounds excludes the upper one, so this picks "EX_Speak001" or
            // "EX_Speak002".
            m_characterAnimator.CrossFade("EX_Speak00" + UnityEngine.Random.Range(1, 3), 0.2f);

            // The coroutine waits for speech to end, then restores the idle flag cleared above.
            StartCoroutine(SetEndSpeak());
        }

        IEnumerator SetEndSpeak()
        {
            if (m_textSpeechBox == null)
            {
                yield break;
            }

            // Checked once per frame; yielding null resumes on the next frame.
            while (m_textSpeechBox.isSpeech)
            {
                yield return null;
            }

            m_characterAnimator.SetBool("Idoling", true);
        }
    }
}
