/*
 * Turns a PayableResult into two flags: coin or gold is true only for its matching shortfall, and
 * any other result leaves both false.
 */
using UnityEngine;
using President.Models;

namespace President.ViewModels
{
    public class InsufficientViewModel : ViewModel
    {
        public event Command OnForward = () => { };
        public event Command OnBack = () => { };

        public InsufficientViewModel( PayableResult result )
        {
            coin = ( result == PayableResult.InsufficientCoin );
            gold = ( result == PayableResult.InsufficientGold );
        }

        public bool coin { get; private set; }
        public bool gold { get; private set; }
    }
}
