/*
 * Holds one id, stored as an XorInt and serialized under the key "id".
 */
namespace President.Models
{
  public class IdModel : ModelBase
  {
    [SerializableField("id")]
    private XorInt m_Id;

    public IdModel() {
    }

    public IdModel(int setId) {
      m_Id = (XorInt)setId;
    }

    public int id {
      get { return m_Id; }
    }
  }
}
