using System.Collections;
using UnityEngine;
using President.Grid;

namespace President.App.MainStates
{
    public partial class PvPEventEffectState
    {
        /// <summary>
        /// Plays the event's effects group by group, in ascending layer order; each layer waits
        /// layer hundredths of a second after the previous one. Screen effects go on the screen
        /// plane, the others on the first target building (the invoking building when there is
        /// none). Of the outcome children an effect holds (failure, money, blast, snatch), only
        /// this event's (m_childName) is shown. isWait adds 3 s after an effect.
        /// </summary>
        private IEnumerator PlayEffects()
        {
            var useEffectData = ParseUseEffects(m_context.staff.useEffects);
            var outcome = m_childName.Substring(m_childName.LastIndexOf('/') + 1);
            var index = 0;
            foreach (var pair in useEffectData)
            {
                if (pair.Key >= 0)
                {
                    yield return new WaitForSeconds(pair.Key * 0.01f);
                }

                foreach (var effect in pair.Value)
                {
                    var created = false;
                    var effectObject = SkillFX.CreateEffect(m_useEffectAssets[effect.effectName], index++, null, () => created = true);
                    while (!created)
                    {
                        yield return null;
                    }
                    if (effectObject == null)
                    {
                        continue;
                    }

                    if (effect.target == EffectInfo.Target.SCREEN)
                    {
                        effectObject.transform.parent = GridCamera.Instance.ScreenEffect.SkillEffectPlane.transform;
                    }
                    else
                    {
                        var target = m_context.targetBuildings.Count > 0 ? GridFacade.Instance.Retrieve(m_context.targetBuildings[0]) : m_baseBuilding;
                        effectObject.transform.parent = target.transform;
                        effectObject.transform.localPosition = Vector3.zero;
                    }

                    ShowOutcome(effectObject.transform, outcome);

                    if (effect.isWait)
                    {
                        yield return new WaitForSeconds(3.0f);
                    }
                }
            }
        }

        /// <summary>
        /// The coin the event won: the total-collect coin effect over the invoking building for
        /// the owner's amount of the context's reward, as GridFacade.SimpleEffect shows it.
        /// </summary>
        private IEnumerator PlayCoinEffects()
        {
            bool coinOk = false;
            var coinEffect = ((GameObject)Instantiate(Resources.Load("Effects/StaffEffectTotalCollectCoin")))
                .GetComponent<StaffEffectTotalCollectCoin>();
            coinEffect.Setup(m_baseBuilding, GameUI.Instance.transform, m_context.coinReward, m_context.coinReward.GetAmount(m_baseBuilding.SearchOwnerUserModel()), () => { coinOk = true; });

            Singleton<SoundManager>.I.PlaySE("022_tap_coin_get");
            coinEffect.gameObject.SetActive(true);

            while (!coinOk)
            {
                yield return new WaitForEndOfFrame();
            }

            Destroy(coinEffect.gameObject);
        }

        /// <summary>
        /// Shows the descendant named outcome and hides its siblings; an effect without it is
        /// left as it is.
        /// </summary>
        private static void ShowOutcome(Transform root, string outcome)
        {
            foreach (Transform child in root)
            {
                if (child.name == outcome)
                {
                    foreach (Transform sibling in root)
                    {
                        sibling.gameObject.SetActive(sibling == child);
                    }
                    return;
                }
                ShowOutcome(child, outcome);
            }
        }
    }
}
