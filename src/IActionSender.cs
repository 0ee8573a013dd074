/*
 * Sends PresidentAction requests for a UserModel and offers Flush and DiscardAll, a working flag,
 * an Error event, a scene lock call, and a Locker inherited from ILockable.
 */
using System;
using President.Models;
using President.Models.Defs;

namespace President {

    public interface IActionSender : ILockable {
        event Action<Error> OnError;
        void LockForComplete(SceneDef scene);

        void RequestSend(PresidentAction action, UserModel user);
        void DiscardAll();
        void Flush();

        bool isWorking { get; }
    }
}
