/*
 * AreaAbilityModel is the base class for timed abilities placed on map areas, built on TimerModel
 * for start, end and hash. The SuperClass attribute selects the subclass from the serialized
 * "type" string through AreaAbilityType. Every virtual member has a neutral default that
 * subclasses override where needed. By default the ability is deletable, has a 1×1 shape, is drawn
 * white, shows no progress bar, targets every user, and does nothing on InitialInvoke or
 * DeleteInvoke.
 */
using System;


using UnityEngine;

namespace President.Models
{
    [SuperClass(typeof(AreaAbilityType), "type", SuperClassAttribute.Type.STRING)]
    public class AreaAbilityModel : TimerModel
    {
        /// <summary>スキル発動エリア.</summary>
        [SerializableField("area")]
        [Optional]
        protected RectArea m_area;

        /// <summary>このスキルを使ったユーザ.</summary>
        [SerializableField("userId", "スキル設置者")]
        [Optional]
        protected Users.Ref m_user;

        public UserModel user
        {
            // Resolves the stored user reference against Session.current on every read.
            get { return m_user.GetValue(Session.current); }
        }

        public virtual bool isDeletable
        {
            get
            {
                return true;
            }
        }

        public virtual UnityEngine.Vector2 shape
        {
            get
            {
                return new UnityEngine.Vector2(1, 1);
            }
        }

        public virtual RectArea area
        {
            get
            {
                return m_area;
            }
        }

        public virtual ColorModel effectColor
        {
            get
            {
                return new ColorModel(Color.white);
            }
        }

        public virtual bool showProgressBar
        {
            get
            {
                return false;
            }
        }

        public AreaAbilityModel()
        {
        }

        /// <summary>
        /// user must be non-null because its Reference is stored. area may be RectArea.Empty, which
        /// the merchant subclass passes.
        /// </summary>
        public AreaAbilityModel(DateTime start, DateTime complete, RectArea area, string hash, UserModel user)
        : base(start, complete, hash)
        {
            m_area = area;
            m_user = user.Reference;
        }

        public virtual void InitialInvoke()
        {
            
        }

        public virtual void DeleteInvoke(UserModel user)
        {
        }

        public virtual bool IsTarget(UserModel targetUser)
        {
            return true;
        }
    }
}
