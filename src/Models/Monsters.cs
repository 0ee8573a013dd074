/*
 * On each tick, asks every monster in the collection to check its grid position against the
 * current session's user.
 */
using President.Grid;

namespace President.Models
{
    public class Monsters : CollectionManager<MonsterModel>
    {
        public Monsters()
        {
        }

        public void OnTick(System.DateTime time)
        {
            foreach (var monster in this)
            {
                monster.CheckGridPos(Session.current.user);
            }
        }
    }
}
