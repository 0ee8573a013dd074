using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using President.Models;
using President.Grid;

namespace President
{
    public partial class GachaManager
    {
        /// <summary>
        /// Prepares a draw behind the loading screen, then starts its first reveal. The icons of
        /// every item the draw can show and the adverts on the stage are loaded (the progress bar
        /// follows them), the stage and its logos are created, one display-only building is made
        /// for each reveal (the won items, then the main item) and the specialist images are
        /// loaded. onComplete(true) comes from PlayGacha(0) once the first reveal plays;
        /// onComplete(false) when an icon or advert cannot be loaded.
        /// </summary>
        public IEnumerator Setup(GachaModel model, GachaDrawModel drawModel, Action<bool> onComplete)
        {
            this.model = model;
            this.electedModel = drawModel;
            isCompleteSetup = false;
            isForcedSkip = false;
            isPlayGacha = false;
            rouletteCount = 0;
            roulettePosition = 0.0f;
            rouletteVelocity = 1.0f;

            var fade = SingletonBehaviour<Fade>.Instance;
            fade.SetProgress(this);
            yield return fade.Out();

            var items = model.gachaItems.ToList();
            var ads = model.gachaAds;
            progressValue = 0.0f;
            progressValueEnd = 0.0f;
            float step = 1.0f / Mathf.Max(1, items.Count + ads.Count);

            bool failed = false;
            foreach (GachaItemModel item in items)
            {
                if (iconTextures.ContainsKey(item))
                {
                    progressValueEnd += step;
                    continue;
                }
                bool loaded = false;
                item.building.icon.Load(a =>
                {
                    if (a is NullHolder)
                    {
                        failed = true;
                    }
                    else
                    {
                        iconTextures[item] = a;
                    }
                    loaded = true;
                });
                while (!loaded)
                {
                    yield return null;
                }
                progressValueEnd += step;
            }

            foreach (GachaAdModel ad in ads)
            {
                bool loaded = false;
                var location = SpriteRepresentation.CreateWith(SpriteCollectionHolder.Type.GACHA_IMAGES, ad.adFileName).location;
                SingletonBehaviour<AssetLoader>.Instance.LoadAsset(location, a =>
                {
                    if (a is NullHolder)
                    {
                        failed = true;
                    }
                    else
                    {
                        adTextures.Add(a);
                    }
                    loaded = true;
                }, "gacha");
                while (!loaded)
                {
                    yield return null;
                }
                progressValueEnd += step;
            }

            if (failed)
            {
                onComplete(false);
                yield break;
            }

            main = ((GameObject)Instantiate(Resources.Load("Gacha/Prefabs/Gacha_all"))).GetComponent<GachaAll>();
            main.transform.parent = transform;
            main.transform.localPosition = Vector3.zero;
            main.transform.localRotation = Quaternion.identity;
            main.transform.localScale = Vector3.one;

            // The stage camera's animation events (StartSpeedDown, OnGet, ...) are sent to this
            // manager, as the result background's are in SetupResult.
            mainCameraAnimeObject = main.transform.FindChild("gacha_camera").gameObject;
            mainCameraAnimeObject.GetComponent<AnimationEventListener>().SendTarget = gameObject;
            mainCameraAnimeObject.GetComponent<MayaCameraConverter>().TargetCamera = mainCamera;

            getLogo = (GameObject)Instantiate(Resources.Load("Gacha/Prefabs/Gacha_get"));
            getLogo.transform.parent = topAnchor.transform;
            getLogo.transform.localPosition = Vector3.zero;
            getLogo.transform.localScale = Vector3.one;
            getLogo.SetActive(false);

            rareLogo = (GameObject)Instantiate(Resources.Load("Gacha/Prefabs/Gacha_rare"));
            rareLogo.transform.parent = topAnchor.transform;
            rareLogo.transform.localPosition = Vector3.zero;
            rareLogo.transform.localScale = Vector3.one;
            rareLogo.SetActive(false);

            // Each reveal shows its building where the stage puts the won item ("item_fix").
            Transform buildingParent = SearchTransform(main.transform, "item_fix");
            temporaryBuildings.Clear();
            for (int i = 0; i < GachaItemCount(); i++)
            {
                var building = SingletonBehaviour<GridFacade>.Instance.CreateBuildingForDisplay(GetGachaItemModel(i).building);
                building.transform.parent = buildingParent;
                building.transform.localPosition = Vector3.zero;
                building.transform.localRotation = Quaternion.identity;
                building.gameObject.SetActive(false);
                temporaryBuildings.Add(building);
            }

            yield return StartCoroutine(SetupSpecialistImage());

            progressValueEnd = 1.0f;
            yield return StartCoroutine(PlayGacha(0, onComplete));
        }
    }
}
