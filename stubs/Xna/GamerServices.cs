// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (a sign-in service MonoGame
// does not have): nobody is ever signed in, so every player index answers null and the
// sign-in events are never raised.

using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }

        public string Gamertag { get; internal set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
    }

    public sealed class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public class SignedInEventArgs : EventArgs
    {
    }

    public class SignedOutEventArgs : EventArgs
    {
    }
}
