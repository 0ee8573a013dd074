/*
 * Describes the passport request to /users/passport. It posts the chosen model id as passportId
 * and the colour variation as variationNum, both set in the constructor, and types the response as
 * None.
 */
namespace President.Models.Apis
{
    [President.Networking.EntryPoint("/users/passport")]
    public class SetPassport : President.Networking.Api<None>
    {
        [President.Networking.PostParam("passportId", "選択しているモデルID")]
        protected int m_model;

        [President.Networking.PostParam("variationNum", "選択しているカラーの種類")]
        protected int m_color;

        public SetPassport(int model, int color)
        {
            m_model = model;
            m_color = color;
        }
    }
}
