/*
 * Adds the checks and the unlock step that decide whether a user's pending scenes start as
 * tutorials or finish at once. TryUnlockScene filters the list with IsValidCondition and the
 * user's executing set. It then applies IsValidScene against the current session before starting a
 * scene that has instructions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using President.Tutorial;

namespace President.Models.Defs
{
    public static class SceneDefExtensions
    {
        static Logger logger = new Logger("def.scene.extensitons");

        /// <summary>
        /// Returns false when the user has no scene list; otherwise returns true only if no entry
        /// in user.scenes shares this scene's id.
        /// </summary>
        public static bool IsFinish(this SceneDef scene, UserModel user)
        {
            if (user.scenes == null)
            {
                return false;
            }
            else
            {
                return user.scenes.All(x => x.id != scene.id);
            }
        }

        public static bool IsValidCondition(this List<TargetUserCondtion> conditions, UserModel user)
        {
            return conditions == null || conditions.All(cond => cond.IsValidWithoutProgress(user));
        }

        public static bool IsValidScene(this Session session, SceneDef scene)
        {
            // Outside the user's own city, a scene qualifies only if it has an
            // IsOtherCityCondition.
            if (!session.isMyCity)
            {
                if (! scene.conditions.Any(y => y is IsOtherCityCondition))
                {
                    return false;   
                }
            }
            return true;
        }

        public static void Remove(this List<Def<SceneDef>.Ref> scenes, SceneDef scene)
        {
            scenes.RemoveAll(x => x.id == scene.id);
        }

        public static void TryUnlockScene(this List<Def<SceneDef>.Ref> scenes, UserModel user)
        {
            var finishedScenes = new List<SceneDef>();
            // Iterating a copy keeps the loop valid even if the list changes while scenes are
            // handled.
            foreach (var sceneRef in scenes.ToArray().Where(scene => scene.Value.conditions.IsValidCondition(user) && !user.executingScenes.Contains(scene.id)))
            {
                var scene = sceneRef.Value;
                if (scene.haveInstructions)
                {
                    if (!Session.current.IsValidScene(scene))
                    {
                        continue;
                    }

                    user.executingScenes.Add(scene.id);
                    user.Emit(UserModel.EventType.START_TUTORIAL, scene);
                }
                else
                {
                    user.SceneFinish(scene);
                    finishedScenes.Add(scene);
                }
            }

            // FINISH_SCENE events go out only after every eligible scene has been handled in the
            // loop above.
            foreach (var scene in finishedScenes)
            {
                user.Emit(UserModel.EventType.FINISH_SCENE, scene);
            }
        }
    }
}
