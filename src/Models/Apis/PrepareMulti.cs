/*
 * Describes a request to /multi-plays/bind, typed by MsgMultiSettingModel, that posts the
 * multi-area id supplied to the constructor.
 */
using President.Networking;

namespace President.Models.Apis {
    //実際にマルチにする為のコネクションを張る

    [EntryPoint("/multi-plays/bind", "実際にマルチにする為のコネクションを張る")]
    public class PrepareMulti:Api<MsgMultiSettingModel> {

        //MultiID
        [PostParam("multiAreaId")]
        protected int m_multiAreaId;

        public PrepareMulti(int multiAreaId) {
            m_multiAreaId = multiAreaId;
        }
    }
}
