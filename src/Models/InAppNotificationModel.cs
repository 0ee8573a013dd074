/*
 * Defines the in-app notifications. SuperClass and SubClass attributes map each
 * InAppNotificationType value, read from the string "type" field, to its subclass. The base class
 * carries the message, the sender's details and the time. Subclasses change only whether the
 * notification can be touched and whether it gets a Return button. notifiedAt has no
 * SerializableField, so it is set at runtime rather than read from data.
 */
using System;

namespace President.Models
{
  [SuperClass(typeof(InAppNotificationType), "type", SuperClassAttribute.Type.STRING)]
  public abstract class InAppNotificationModel : IInAppNotification
  {
    // 通知メッセージ
    [SerializableField("message")]
    protected TranslateModel m_message;

    // 通知者の情報
    [SerializableField("userId"), Optional]
    public int userId = 0;
    [SerializableField("acv"), Optional]
    public int acv = 0;
    [SerializableField("region"), Optional]
    public string region = null;
    [SerializableField("name"), Optional]
    public TranslateModel name = TranslateModel.Empty();
    [SerializableField("passport"), Optional]
    protected PassportModel m_passport = new PassportModel();

    // 通知日時
    [SerializableField("at"), Optional]
    public DateTime at = DateTime.MinValue;

    // 通知を受け取った時刻
    public DateTime notifiedAt { get; set; }

    protected InAppNotificationModel() {
    }

    /// <summary>
    /// The message is returned through a conversion from TranslateModel to string.
    /// </summary>
    public virtual string GetMessage() {
      return m_message;
    }

    /// <summary>
    /// アイコンである、通知者のパスポートを返す
    /// 
    /// null 返す場合は、アイコンなしを意味します。
    /// </summary>
    public PassportModel GetPassport() { return m_passport; }

    /// <summary>
    /// 顔が表示されるかどうか
    /// </summary>
    public virtual bool HasFaceIcon() { return m_passport != null; }

    /// <summary>
    /// Notifications can be touched by default. The NONE type never can, and VISIT can only when
    /// the current session is not the player's own city in single play.
    /// </summary>
    public virtual bool IsTouchable(Session session) { return true; }
    /// <summary>
    /// Returnボタンがつくか
    /// </summary>
    public virtual bool ShouldReturn() { return false; }
  }

  [SubClass(InAppNotificationType.NONE)]
  public class NoneInAppNotificationModel : InAppNotificationModel
  {
    public override bool IsTouchable(Session session) { return false; }
  }

  [SubClass(InAppNotificationType.LOGIN)]
  public class LoginInAppNotificationModel : InAppNotificationModel
  {
  }

  [SubClass(InAppNotificationType.VISIT)]
  public class VisitInAppNotificationModel : InAppNotificationModel
  {
    /// <summary>
    /// Reads Session.current and ignores the session argument.
    /// </summary>
    public override bool IsTouchable(Session session) {
      return !Session.current.isMyCityAndSinglePlay;
    }
    public override bool ShouldReturn() { return true; }
  }

  [SubClass(InAppNotificationType.HAPPENING)]
  public class HappeningInAppNotificationModel : InAppNotificationModel
  {
  }
}
