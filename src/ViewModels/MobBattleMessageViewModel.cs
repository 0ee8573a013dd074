/*
 * Backs a battle balloon shown over a mob, exposing the target's HP, time left and the battle
 * items (name, cost icon, count) for binding, and running an attack when the player picks an item.
 * OnBattle checks the item cost and expiry, pays, and sets m_isBattleProcessing to block further
 * taps. It then either sends the Restaurant request directly or spawns an Attacker that moves into
 * one of five slots around the mob before sending the Battle request. Both paths end in the
 * BattleProcess coroutine, which writes back the HP from the server, plays one effect per reward,
 * and removes the mob at zero HP. OnBalloon and OnClose switch between the detail panel and the
 * balloon.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using President.Models;
using President.Grid;

namespace President.ViewModels
{
    public class MobBattleMessageViewModel : MobMessageViewModel
    {
        /// <summary>
        /// A slot where an attacker stands relative to the mob, with the facing angle it is given.
        /// </summary>
        struct AttackerPosition
        {
            public int angle;
            public Vector3 offset;
        }

        MobBattleMessageModel m_model;
        Mob m_mob;
        Queue<BuildingModel> m_tasks = new Queue<BuildingModel>();
        /// <summary>
        /// Five slots used in turn by OnBattle, running from x -50 to x +50 below the mob. The
        /// first entry sets no angle, so its angle is 0.
        /// </summary>
        List<AttackerPosition> m_positions = new List<AttackerPosition>()
        {
            new AttackerPosition(){ offset = new Vector3( -50, -25, -1000 ), },
            new AttackerPosition(){ angle = 338, offset = new Vector3( -25, -47, -1000 ), },
            new AttackerPosition(){ angle = 315, offset = new Vector3(   0, -50, -1000 ), },
            new AttackerPosition(){ angle = 293, offset = new Vector3(  25, -47, -1000 ), },
            new AttackerPosition(){ angle = 270, offset = new Vector3(  50, -25, -1000 ), },
        };

        /// <summary>
        /// Index of the next slot in m_positions. It advances modulo the list count, so the sixth
        /// attack reuses slot 0.
        /// </summary>
        int m_positionIndex;


        protected override BalloonType balloonType
        {
            get
            {
                return BalloonType.BATTLE;
            }
        }

        /// <summary>
        /// Set to true by OnBattle after payment, and cleared only by BattleProcess when the
        /// returned HP is above zero. After a knockout it stays true.
        /// </summary>
        bool m_isBattleProcessing;


        public bool hideBalloon
        {
            get
            {
                return ! m_model.showBalloon;
            }
        }

        public bool isKnockOut
        {
            get
            {
                // Any HP at or below zero counts as a knockout, so a negative value from the
                // server is treated the same way.
                return m_model.target.hp <= 0;
            }
        }

        public int id
        {
            get
            {
                return m_model.target.id;
            }
        }

        public Queue<BuildingModel> tasks
        {
            get
            {
                return m_tasks;
            }
        }

        public bool expired
        {
            get
            {
                // A target counts as expired once expiredAt is at or before the current time, so
                // equality already counts as expired.
                return m_model.target.expiredAt <= TimeProvider.time;
            }
        }

        public int hp
        {
            get
            {
                return m_model.target.hp;
            }
        }

        public bool showBattleInfo
        {
            get
            {
                return true;
            }
        }
        public Vector3 hpRate
        {
            get
            {
                // The cast to float avoids integer division. For example, 30 of 120 gives 0.25
                // rather than 0. Only the x component carries the rate.
                var rate = m_model.target.hp / (float) m_model.target.maxHp;
                return new Vector3( rate, 1f, 1f );
            }
        }

        public string maxHp
        {
            get
            {
                // The slash prefix lets it read after curHp. For example, a maxHp of 120 gives
                // "/120".
                return "/" + m_model.target.maxHp;
            }
        }

        public int curHp
        {
            get
            {
                return m_model.target.hp;
            }
        }

        public int damage
        {
            get
            {
                // HP lost so far. For example, maxHp 120 with hp 90 gives 30.
                return m_model.target.maxHp - m_model.target.hp;
            }
        }

        public string timeLeft
        {
            get
            {
                // Time left until expiredAt. It goes negative after expiry and is passed to the
                // formatter unchanged.
                var span = m_model.target.expiredAt - TimeProvider.time;
                return LanguageHelper.FormatTimeSpan( span, 3 );
            }
        }

        public int battleItemCount
        {
            get
            {
                return m_model.items.Count;
            }
        }

        public List<string> battleName
        {
            get
            {
                // battleName, priceIcon and priceNum are parallel lists in m_model.items order,
                // and that order is the index OnBattle receives.
                return m_model.items.Select( i => i.name ).ToList();
            }
        }

        public List<SpriteRepresentation> priceIcon
        {
            get
            {
                return m_model.items.Select( i => i.item.item.icon ).ToList();
            }
        }

        public List<string> priceNum
        {
            get
            {
                return m_model.items.Select( i => i.item.count.ToString() ).ToList();
            }
        }

        public bool isBattleProcessing
        {
            get
            {
                return m_isBattleProcessing;
            }
        }

        public MobBattleMessageViewModel( MobBattleMessageModel model, Mob mob ) : base( model, mob )
        {
            m_model = model;
            m_mob = mob;
        }

        /// <summary>
        /// param is parsed as an index into m_model.items. A non-numeric string makes int.Parse
        /// throw, and an out-of-range index throws on the list access.
        /// </summary>
        public void OnBattle( string param )
        {
            if ( m_isBattleProcessing ) return;

            var user = Session.current.user;
            var index = int.Parse( param );
            var item = m_model.items[index];
            var target = m_model.target;

            //コストの料理を持っているかチェックする
            var price = new PriceModel( 0, 0, 0, new List<ItemModel>{ item.item } );
            // The price carries zero for the first three amounts and the chosen item's cost item,
            // so only that item's count is checked.
            var payable = user.IsPayable( price );
            if ( ! payable )
            {
                Singleton<AlertLog>.I.AddMessage( "アイテムが足りません!" );
                return;
            }

            // Expiry is checked after the item check, so a player lacking items sees the item
            // message even when time has run out.
            if ( expired )
            {
                Singleton<AlertLog>.I.AddMessage( "制限時間を過ぎました!" );
                return;
            }

            //コストを支払う
            user.Pay( price );

            //連打禁止状態にする
            m_isBattleProcessing = true;
            SetDirty();

            // Recorded before any request is sent, so the later delay is measured from the tap.
            float startAt = Time.realtimeSinceStartup;

            //バトル対象の位置からスタートする
            var gridPos = GridFacade.WorldToGrid( m_mob.transform.position );

            // Without an attacker, the sound plays, the Restaurant request goes out, and
            // BattleProcess runs on the mob with a null attacker.
            if ( item.attacker == null )
            {
                if ( ! string.IsNullOrEmpty( m_model.soundName ) )
                {
                    Singleton<SoundManager>.Instance.PlaySE( m_model.soundName, -1, 0, false );
                }
                Singleton<HttpManager>.I.Restaurant( target.id, item.id, ( res ) =>
                {
                    m_mob.StartCoroutine( BattleProcess( target, item, res, null ) );
                } );
            }
            else
            {
                Attacker attacker = UnityUtils.Instantiate<Attacker>( Singleton<AttackerController>.I.attackerPrefab );
                attacker.transform.parent = Singleton<MobController>.I.transform;
                attacker.Initialize( new PseudoAttackerModel( item.attacker, gridPos ), Session.current.user, ( succeed ) =>
                {
                    // Takes the current slot and advances the index for the next attack.
                    var pos = m_positions[m_positionIndex]; m_positionIndex = (m_positionIndex + 1) % m_positions.Count;
                    attacker.transform.position = m_mob.transform.position + pos.offset;
                    // The grid position is recomputed after the move, so the model matches where
                    // the attacker now stands.
                    attacker.model.gridPos = GridFacade.WorldToGrid( attacker.transform.position );
                    attacker.rotation = pos.angle;
                    attacker.Attack();
                    m_mob.currentState.Tap();
                    m_mob.Roate( 135f );

                    // The Battle request is sent only after the attacker has been initialized and
                    // placed.
                    Singleton<HttpManager>.I.Battle( target.id, item.id, ( res ) =>
                    {
                        //残りmobの移動ディレイ
                        float interval = Time.realtimeSinceStartup - startAt;
                        // Makes at least one second pass since the tap before results play. A
                        // response at 0.3 s waits 0.7 s, and one at 1.4 s waits 0.
                        var delay = Mathf.Max( 0.0f, 1 - interval );
                        m_mob.InvokeAfterSeconds( delay, () =>
                        {
                            // The coroutine is hosted on the attacker here, while the path without
                            // an attacker hosts it on the mob.
                            attacker.StartCoroutine( BattleProcess( target, item, res, attacker ) );
                        } );
                    } );
                } );
            }
        }

        /// <summary>
        /// Applies the server response to m_model.target, plays reward effects one after another,
        /// and handles knockout. The attacker is removed at the end when one is given.
        /// </summary>
        public IEnumerator BattleProcess( BattleTargetModel tag, BattleItemModel item, Models.Apis.BattleResponseModel res, Attacker attacker )
        {
            var target = m_model.target;
            target.hp = res.hp;
            // The lock is released only while the target survives. At zero HP, taps stay blocked
            // while the mob is removed.
            if ( target.hp > 0 )
            {
                m_isBattleProcessing = false;
            }
            SetDirty();

            var pos = m_mob.transform.position;
            var user = SingletonBehaviour<GridFacade>.Instance.loginUser;

            // Each recognised reward type shows its effect, applies it, and waits 0.5 s.
            // Unrecognised types are applied at once with no effect or wait. The PictureReward
            // branch shows a star but calls no Apply here.
            foreach ( var reward in res.rewards )
            {
                if ( reward is CoinReward )
                {
                    Singleton<ExpStarController>.I.AddCoinStar( pos, 3 );
                    Singleton<CollectCoinEffect>.I.ShotCoin( pos, reward.GetAmount( user ), false );
                    reward.Apply( user );

                    yield return new WaitForSeconds( 0.5f );
                }
                else if ( reward is BattlePointReward )
                {
                    Singleton<ExpStarController>.I.AddBattlePointStar( pos, Vector3.zero, 1 );
                    Singleton<CollectCoinEffect>.I.ShotBattlePoint( pos, reward.GetAmount( user ), false );
                    reward.Apply( user );

                    yield return new WaitForSeconds( 0.5f );
                }
                else if ( reward is ItemReward )
                {
                    var castReward = reward as ItemReward;
                    // canget is computed before Apply, so it reflects capacity before the item is
                    // added. It is passed negated to the star effect.
                    var canget = user.items.Addable( castReward.item, (uint) castReward.GetAmount( user ) );
                    Singleton<SoundManager>.I.PlaySE( "035_e_rareitem_drop", -1, 0, false );
                    Singleton<ExpStarController>.I.AddNormalProduceStar( pos, 1, castReward.item.id, true, false, ! canget, false, false );
                    // The flying item uses castReward.value, while the capacity check above uses
                    // GetAmount.
                    Singleton<CollectCoinEffect>.I.ShotItem( pos, new ItemModel( castReward.item, (int) castReward.value ) );
                    reward.Apply( user );

                    yield return new WaitForSeconds( 0.5f );
                }
                else if ( reward is BuildingReward )
                {
                    var castReward = reward as BuildingReward;
                    var canget = user.storageBuildings.Addable( castReward.building, castReward.GetAmount( user ) );
                    Singleton<ExpStarController>.I.AddNormalBuildingStar( pos, castReward.GetAmount( user ), castReward.building.building.id, true, true, ! canget, false );
                    reward.Apply( user );

                    yield return new WaitForSeconds( 0.5f );
                }
                else if ( reward is PictureReward )
                {
                    var pic = reward as PictureReward;
                    // Picks "PICTURE_BOOK" in the player's own city and "HOME" elsewhere.
                    var tt = Session.current.isMyCity ? "PICTURE_BOOK" : "HOME";
                    Singleton<ExpStarController>.I.AddStar( m_mob.transform, pic.GetAmount( user ),  pic.GetIcon(), tt, false, true, true, pic.evolved );

                    yield return new WaitForSeconds( 0.5f );
                }
                else
                {
                    reward.Apply( user );
                }
            }

            if ( attacker != null )
            {
                // Both values are set to 1 once all rewards have played, and only when an attacker
                // took part.
                attacker.model.delay = 1;
                attacker.model.hp = 1;
            }

            if ( target.hp <= 0 )
            {
                // Without an animator, the mob is removed at once, with no breakdown animation,
                // sound or wait.
                if ( m_mob.anime != null )
                {
                    m_mob.anime.CrossFade( "breakDown_01", 0.5f );
                    Singleton<SoundManager>.I.PlaySE( "179_e_at_disappear", -1, 0, false );
                    yield return new WaitForSeconds( 1.0f );
                }

                // The disappeared flag is set before RemoveMob is called.
                target.disappeared = true;
                Singleton<MobController>.I.RemoveMob( m_mob, false );

                // When the response carries targets, they replace the list on every current
                // BattleEventModel whose targets is non-null. Events with null targets are left
                // unchanged.
                if ( res.targets != null )
                {
                    // モブが接客モブでなくなったのでイベントを再取得する
                    foreach ( BattleEventModel ev in Session.current.events.GetCurrentEvents().OfType<BattleEventModel>() )
                    {
                        if ( ev.targets != null )
                        {
                            ev.targets = res.targets;
                        }
                    }
                }
            }

            if ( attacker != null )
            {
                // The attacker is removed last, so it stays in place through the breakdown
                // animation.
                attacker.Remove();
            }
        }

        /// <summary>
        /// Opens the detail panel with panelState 1 and plays the sound if one is set. It then
        /// sends RESTAURANT_COLLECT to the first building with the RESTAURANT_REGISTER passive
        /// skill; with no such building, nothing is sent.
        /// </summary>
        public override void OnBalloon()
        {
            m_showDetail = true;
            m_showBalloon = false;
            panelState = 1;

            if ( !string.IsNullOrEmpty( m_model.soundName ) )
            {
                Singleton<SoundManager>.Instance.PlaySE( m_model.soundName, -1, 0, false );
            }

            var user = Session.current.user;
            var building = user.buildings.passiveSkillTypes[user]
                .Get( PassiveSkillType.RESTAURANT_REGISTER )
                .FirstOrDefault();
            if ( building != null )
            {
                building.Emit( BuildingModel.EventType.RESTAURANT_COLLECT, null );
            }

            SetDirty();
        }

        /// <summary>
        /// Reverses OnBalloon, setting panelState to 2, but plays no sound and sends no building
        /// event.
        /// </summary>
        public override void OnClose()
        {
            m_showDetail = false;
            m_showBalloon = true;
            panelState = 2;

            SetDirty();
        }
    }
}
