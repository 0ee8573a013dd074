/*
 * Posts the date string given to the constructor as "lastSwitchDate". The reward in the reply is
 * read from its "shareReward" key into a ShareScreenShotModel.
 */
using President.Models;

using President.Networking;
using UnityEngine;

namespace President.Models.Apis
{
    [EntryPoint("/user-share/default")]
    public class ShareScreenShot : Api<ShareRewardResponse>
    {
        [PostParam("lastSwitchDate")]
        protected string lastSwitchDate;

        public ShareScreenShot(string date)
        {
            lastSwitchDate = date;
        }
    }

    public class ShareRewardResponse
    {
        [SerializableField("shareReward")]
        public ShareScreenShotModel model;
    }   
}
