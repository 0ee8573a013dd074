/*
 * Moves a mob freely across the grid in straight legs rather than along path cells. Next samples
 * random directions, uses Eval to measure how far each stays placeable, and sets the leg toward
 * the best one. MovePosition advances along that leg and starts a new leg from its end once
 * progress reaches the leg's length. SetNext replaces the leg with one toward a given point.
 * Initialize or InitializeEvent must run first, since the leg and its length are unset until then.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Grid
{
    public class FreePointMovement : IMobMovement
    {
        // 動く場所がフリーポイントの場合の移動

        private Vector3 m_offset;
        /// <summary>
        /// Start and end of the current leg in grid coordinates; Next and SetNext always replace
        /// both elements together.
        /// </summary>
        private GridPath[] m_path = new GridPath[2];
        /// <summary>
        /// Progress along the leg is compared with the leg's world-space length, and their ratio
        /// drives the grid interpolation.
        /// </summary>
        private float m_current;
        private float m_length;
        private float m_angle;
        /// <summary>
        /// m_inWater is passed to the placability checks, and m_inSea selects the event variant of
        /// those checks in Eval.
        /// </summary>
        private bool m_inWater;
        private bool m_inSea;


        public FreePointMovement(){
        }

        void IMobMovement.MovePosition(float value, bool next, out Vector3 position, out float angle)
        {
            m_current += value;

            // The interpolation is clamped, so once progress passes the length this is the leg's
            // end, which then becomes the start of the next leg.
            var grid = gridPosition;
            position = GridFacade.GridToWorld(grid) + m_offset;
            angle = m_angle;

            if (m_current >= m_length) {
                Next((Vector2)grid);
            }
        }

        IMobPath IMobMovement.GetCurrentPath() {
            return m_path[0];
        }

        void IMobMovement.Back() {
        }

        private Vector3 gridPosition {
            get { return Vector3.Lerp(m_path[0].grid, m_path[1].grid, Mathf.Clamp01(m_current / m_length)); }
        }

        public void Initialize(Vector2 startGridPoint, Vector3 offset, bool inWater)
        {
            m_offset = offset;
            m_inWater = inWater;
            m_inSea = false;
            Next(startGridPoint);
        }

        public void InitializeEvent(Vector2 startGridPoint, Vector3 offset) {
            m_offset = offset;
            m_inWater = true;
            m_inSea = true;
            Next(startGridPoint);
        }

        private void Next(Vector2 startGridPoint)
        {
            var list = new List<CTuple<float, Vector2>>();
            // Builds fifty candidates, each with a random length from 1 to 5 grid units in a
            // random direction.
            for (int i = 0; i < 50; ++i) {
                 var vl = UnityEngine.Random.Range(1f, 5f);
                var vr = UnityEngine.Random.Range(0f, 360f);
                var nppoint = (Vector2)(Quaternion.AngleAxis(vr, Vector3.forward) * new Vector2(vl, 0));
                list.Add(CTuple.Create(Eval(startGridPoint, nppoint), nppoint));
            }

            // Keeps the candidate that Eval scored highest; the leg then uses the scored distance
            // rather than the sampled length.
            var v = list.Sorted((x, y) => y.first.CompareTo(x.first)).First();
            var vec = v.second.normalized * v.first;

            m_path[0] = new GridPath(startGridPoint.x, startGridPoint.y);
            m_path[1] = new GridPath(startGridPoint.x + vec.x, startGridPoint.y + vec.y);

            // Length is measured in world space, though the leg is defined in grid space; a zero
            // length becomes 0.1 so the progress ratio never divides by zero.
            m_length = ((Vector2)GridFacade.GridToWorld(m_path[0].grid) - (Vector2)GridFacade.GridToWorld(m_path[1].grid)).magnitude;
            if (m_length <= 0)
                m_length = 0.1f;
            m_current = 0;
            m_angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
        }

        public float SetNext(Vector2 nextGridPoint){
            var gridpos = gridPosition;

            // The new leg starts from the current interpolated point, so the mob does not jump
            // when redirected.
            m_path[0] = new GridPath(gridpos.x, gridpos.y);
            m_path[1] = new GridPath(nextGridPoint.x, nextGridPoint.y);

            m_length = ((Vector2)GridFacade.GridToWorld(m_path[0].grid) - (Vector2)GridFacade.GridToWorld(m_path[1].grid)).magnitude;
            if (m_length <= 0)
                m_length = 0.1f;

            m_current = 0;

            var vec = nextGridPoint - (Vector2)gridpos;
            // The facing angle comes from the grid-space direction, in degrees from the x axis.
            m_angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;

            return m_length;
        }

        /// <summary>
        /// Walks along vec in 0.3 steps starting at 0.6 and returns the last distance that passed
        /// the check. For a vector of length 2 it tests 0.6, 0.9, 1.2, 1.5 and 1.8, and returns
        /// about 2.1 if all pass or 0.9 if the test at 1.2 fails. Below 0.6 nothing is tested and
        /// 0.6 is returned.
        /// </summary>
        private float Eval(Vector2 src, Vector2 vec)
        {
            float length = vec.magnitude;
            float ret = 0.0f;
            // 大きさが0でないベクトルで探索する
            ret = 0.6f;
            for (; ret < length; ret += 0.3f) {
                float param = Mathf.Clamp01(ret / length);
                if (m_inSea) {
                    if (!GridFacade.Instance.IsPlacableForAnimalEvent(src + param * vec, m_inWater)) {
                        ret -= 0.3f;
                        break;
                    }
                }else{
                    if (!GridFacade.Instance.IsPlacableForAnimal(src + param * vec, m_inWater)) {
                        ret -= 0.3f;
                        break;
                    }
                }
            }
            

            return ret;
        }
    }
}
