/*
 * Holds the grid camera's last view as serialized fields "x", "y" and "zoom". Setup copies them
 * from a GridCamera, and center and zoom read them back as plain floats and a Vector2.
 */
using System;
using President.Grid;

using Serializer = President.Serializer;

namespace President.Models
{
    public class CameraPrefsModel
    {
        [SerializableField("x")]
        private XorFloat m_centerX = 0f;
        [SerializableField("y")]
        private XorFloat m_centerY = 0f;
        [SerializableField("zoom")]
        private XorFloat m_zoom = 0f;

        public UnityEngine.Vector2 center
        {
            get { return new UnityEngine.Vector2(m_centerX, m_centerY); }
        }
        public float zoom
        {
            get { return m_zoom; }
        }

        /// <summary>
        /// The center comes from the camera's local position, so it is relative to the camera's
        /// parent. Calling Setup again overwrites all three values.
        /// </summary>
        public void Setup(GridCamera camera)
        {
            this.m_centerX = camera.transform.localPosition.x;
            this.m_centerY = camera.transform.localPosition.y;
            this.m_zoom = camera.zoomValue;
        }
    }

}
