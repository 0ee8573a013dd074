/*
 * Carries the state for one NPC action: the acting user, a logger named after the user's id, a
 * queue of recorded operations and a road building found on demand. Begin publishes the context
 * through the static current until the returned handle is disposed. Code running in the meantime
 * can reach the context without it being passed in, so the call belongs in a using block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using President.Models;
using President.Models.Defs;

namespace President.Models.Npc
{
    /// <summary>
    /// NPC が 1 回アクションを実行するときの情報
    /// </summary>
    public class NpcContext
    {
        /// <summary>
        /// NPC のアクションを行っている状態で更新したモデルを記録する
        /// </summary>
        public Queue<Operation> operations = new Queue<Operation>();

        /// <summary>
        /// Cache for coinRoad, which stays null until a matching road is found.
        /// </summary>
        private Def<StoreBuildingDef>.Ref m_coinRoad;

        public static NpcContext current { get; private set; }

        /// <summary>
        /// アクションを実行するユーザー
        /// </summary>
        public UserModel user { get; private set; }

        public Logger logger { get; private set; }

        /// <summary>
        /// 建物を設置するときに使う
        /// </summary>
        public StoreBuildingDef coinRoad
        {
            get
            {
                if (m_coinRoad == null)
                {
                    // The candidates are road buildings whose raw price is in coins.
                    var road = Def<StoreBuildingDef>.GetAll()
                        .Where(x => x.building.IsRoad())
                        .Where(x => x.GetRawPrice().isCoinPrice);

                    // With the constant flag set, this takes the first candidate in definition
                    // order; otherwise it takes the one with the lowest coin price, compared as
                    // long.
                    var cheapest = ConstantsDef.Instance.dontFixNpcRoadBug ?
                        road.FirstOrDefault() :
                        road.MinOrDefault(x => (long)x.GetRawPrice().coin);
                    // When there is no candidate, this returns null without caching, so the next
                    // access searches again.
                    if (cheapest == null) return null;
                    m_coinRoad = cheapest.Reference;
                }

                return m_coinRoad.Value;
            }
        }

        public NpcContext(UserModel user)
        {
            this.user = user;
            // For a user with id 42 the logger is named npc.42; a null user throws here.
            this.logger = new Logger(string.Format("npc.{0}", user.id));
        }

        public NpcContextOperation Begin()
        {
            return new NpcContextOperation(this);
        }

        public class NpcContextOperation : IDisposable
        {
            public NpcContextOperation(NpcContext context)
            {
                NpcContext.current = context;
            }

            public void Dispose()
            {
                // Resets current to null whichever context it holds at that moment.
                NpcContext.current = null;
            }
        }
    }
}
