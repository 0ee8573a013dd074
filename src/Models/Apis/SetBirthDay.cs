/*
 * Describes the birthday request to /users/birthday, posting year and month as ints and typed to
 * return a BirthModel. The constructor sets both, and the write-only properties can replace either
 * one afterwards.
 */
namespace President.Models.Apis
{
    [President.Networking.EntryPoint("/users/birthday")]
    public class SetBirthDay : President.Networking.Api<BirthModel>
    {
        [President.Networking.PostParam("year")]
        private int m_year;
        [President.Networking.PostParam("month")]
        private int m_month;

        public SetBirthDay(int year, int month)
        {
            m_year = year;
            m_month = month;
        }

        public int year { set { m_year = value; } }
        public int month { set { m_month = value; } }
    }
}
