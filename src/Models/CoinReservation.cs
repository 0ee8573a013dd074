/*
 * A reservation whose Prepare adds its serialized amount to the owning user's coins; nothing
 * happens when the session cannot find that user.
 */
namespace President.Models
{
	/// <summary>
	/// コインを予約する
	/// </summary>
	[SubClass(ReservationType.COIN)]
	public class CoinReservation : Reservation
	{
		[SerializableField("params")] protected long m_amount;
		public CoinReservation() { }
		public CoinReservation(UserModel user, long amount) : base(user) { m_amount = amount; }

		public override void Prepare(Session session)
		{
			var user = session.RetrieveUser(m_userId);
			if(user != null) { user.coin += m_amount; }
		}
	}
}
