/*
 * Shows or hides the CityLogAdBanner on this object from a bound string. A null or empty path
 * turns off its renderer and collider, so a hidden banner cannot be hit. Any other path turns both
 * back on and hands the path to SetBanner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    public class CityLogAdBannerBinder : Binder
    {
        [SerializeField]
        string m_targetPath;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        public override void Refresh()
        {
            CityLogAdBanner banner = GetComponent<CityLogAdBanner>();
            string path = GetValue<string>(m_targetPath);
            if (string.IsNullOrEmpty(path))
            {
                GetComponent<CityLogAdBanner>().renderer.enabled = false;
                GetComponent<CityLogAdBanner>().collider.enabled = false;
            }
            else
            {
                GetComponent<CityLogAdBanner>().renderer.enabled = true;
                GetComponent<CityLogAdBanner>().collider.enabled = true;
                banner.SetBanner(path);
            }
        }
    }
}
