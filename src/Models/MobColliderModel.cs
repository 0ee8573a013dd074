/*
 * Holds a 2D collider box, as a center and a size, loaded from a keyed serialized dictionary and
 * exposed read-only through virtual getters that subclasses may override. Deserialize steps into
 * each key in turn, reads its float and steps back out, so all four fields are read from the same
 * parent node.
 */
using UnityEngine;

namespace President.Models
{
  [StaticSerializable]
  public class MobColliderModel : IStaticSerializable
  {
    #region Parameter
    [SerializableField("centerX")]
    protected float m_centerX;
    [SerializableField("centerY")]
    protected float m_centerY;
    [SerializableField("sizeX")]
    protected float m_sizeX;
    [SerializableField("sizeY")]
    protected float m_sizeY;
    #endregion
    #region Method

    /// <summary>
    /// Each block pops right after its push so that the next key is looked up from the same parent;
    /// a missing Pop would make later lookups start from the previous field's node.
    /// </summary>
    void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
    {
      {
        IDeserializationRoot node = null;
        node = dic.Push(__m_centerX);
        m_centerX = node.floatValue;
        dic.Pop();
      }
      {
        IDeserializationRoot node = null;
        node = dic.Push(__m_centerY);
        m_centerY = node.floatValue;
        dic.Pop();
      }
      {
        IDeserializationRoot node = null;
        node = dic.Push(__m_sizeX);
        m_sizeX = node.floatValue;
        dic.Pop();
      }
      {
        IDeserializationRoot node = null;
        node = dic.Push(__m_sizeY);
        m_sizeY = node.floatValue;
        dic.Pop();
      }
    }
    /// <summary>
    /// Keys are built once per type and name the same fields as the SerializableField attributes
    /// above.
    /// </summary>
    private static DicKey __m_centerX = new DicKey("centerX");
    private static DicKey __m_centerY = new DicKey("centerY");
    private static DicKey __m_sizeX = new DicKey("sizeX");
    private static DicKey __m_sizeY = new DicKey("sizeY");

    #endregion
    #region Override
    public virtual float centerX
    {
      get
      {
        return m_centerX;
      }
    }
    public virtual float centerY
    {
      get
      {
        return m_centerY;
      }
    }
    public virtual float sizeX
    {
      get
      {
        return m_sizeX;
      }
    }
    public virtual float sizeY
    {
      get
      {
        return m_sizeY;
      }
    }
    #endregion
  }
}
