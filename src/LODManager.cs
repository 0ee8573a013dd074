/*
 * Decides whether the device counts as low-end, which is true when forceLowerDevice is set or when
 * system memory is at most 1024 MB. The answer is worked out on the first read of isLowerDevice
 * and cached for the rest of the run.
 */
using UnityEngine;

namespace President
{
    public class LODManager : Singleton<LODManager>
    {
        bool? m_isLowerDevice;

        /// <summary>
        /// Returns false in every case.
        /// </summary>
        public bool is32BitDevice
        {
            get
            {
                return false;
            }
        }

        public bool isLowerDevice
        {
            get
            {
                if (m_isLowerDevice == null)
                {
                    // Because of this cache, changing forceLowerDevice after the first read of
                    // isLowerDevice no longer changes the result.
                    m_isLowerDevice = _isLowerDevice;
                }
                return m_isLowerDevice.Value;
            }
        }

        bool _isLowerDevice
        {
            get
            {
                if (forceLowerDevice)
                {
                    return true;
                }
                return SystemInfo.systemMemorySize <= 1024;
            }
        }

        public bool forceLowerDevice { get; set; }
    }
}
