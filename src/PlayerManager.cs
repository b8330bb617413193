using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Utilities
{
    public delegate void SignInCallback();

    /// <summary>The signed-in players, as the Guide reports them.</summary>
    public static class PlayerManager
    {
        static SignInCallback pendingSignIn;

        static PlayerManager()
        {
            SignedInGamer.SignedIn += delegate
            {
                SignInCallback callback = pendingSignIn;
                pendingSignIn = null;
                if (callback != null)
                    callback();
            };
        }

        /// <summary>True only for a signed-in gamer who is allowed to buy content.</summary>
        public static bool PlayerCanBuyContent(PlayerIndex index)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[index];
            return gamer != null && gamer.Privileges.AllowPurchaseContent;
        }

        /// <summary>Shows the Guide's sign-in; the callback runs once a gamer signs in.</summary>
        public static void ShowSignIn(SignInCallback callback)
        {
            pendingSignIn = callback;
            Guide.ShowSignIn(1, false);
        }
    }

    public static class StorageDeviceManager
    {
        static StorageDevice device;

        /// <summary>The device the player chose in the Guide's storage selector, asked for again
        /// once it is disconnected.</summary>
        public static StorageDevice GetStorageDevice()
        {
            if (device == null || !device.IsConnected)
                device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
            return device;
        }
    }
}
