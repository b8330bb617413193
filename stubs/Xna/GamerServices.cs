// Stand-in for the XNA Framework 3.1 gamer services (namespace Microsoft.Xna.Framework.GamerServices),
// the platform's sign-in and marketplace, which are not rebuilt. It prints one line for each Guide
// call. The game is always in trial mode (unpaid) and no gamer is signed in; a sign-in shown
// through the Guide signs nobody in. Only a test may change that, through the Simulate members.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        public static bool IsVisible { get { return false; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { Console.WriteLine("ShowSignIn"); }

        public static void ShowMarketplace(PlayerIndex player) { Console.WriteLine("ShowMarketplace Player" + player); }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            Console.WriteLine("ShowStorageDeviceSelector");
            return Task.FromResult(new StorageDevice());
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInEventArgs : EventArgs { }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index] { get { return gamers[(int)index]; } }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public class SignedInGamer : Gamer
    {
        SignedInGamer() { Privileges = new GamerPrivileges(); }

        public GamerPrivileges Privileges { get; private set; }

        public static event EventHandler<SignedInEventArgs> SignedIn;

        /// <summary>For tests only: signs a gamer in at the index and raises SignedIn.</summary>
        public static void SimulateSignIn(PlayerIndex index, bool allowPurchaseContent)
        {
            SignedInGamer gamer = new SignedInGamer();
            gamer.Privileges.AllowPurchaseContent = allowPurchaseContent;
            SignedInGamers.gamers[(int)index] = gamer;
            if (SignedIn != null)
                SignedIn(gamer, new SignedInEventArgs());
        }

        /// <summary>For tests only: signs the gamer at the index out.</summary>
        public static void SimulateSignOut(PlayerIndex index) { SignedInGamers.gamers[(int)index] = null; }
    }
}
