/*
 * Describes a request to the /user-multi-areas/create endpoint, typed by MultiAreaModel, whose
 * posted parameter is the multi-area id given to the constructor.
 */
using President.Networking;

namespace President.Models.Apis {
    //マルチプレイユーザーを作成する

    [EntryPoint("/user-multi-areas/create")]
    public class CreateMultiAreaUser:Api<MultiAreaModel> {

        //MultiID
        [PostParam("multiAreaId")]
        protected int m_multiAreaId;

        public CreateMultiAreaUser(int multiAreaId) {
            m_multiAreaId = multiAreaId;
        }
    }

}
