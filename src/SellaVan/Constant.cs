/*
 * Five public string constants, named as save keys for auto-login, skipped login, pending
 * sign-out, first run and a token.
 */
namespace SellaVan
{
    public class Constant
    {
        public const string SAVE_KEY_AUTO_LOGIN    = "autologin";
        public const string SAVE_KEY_SKIP_LOGIN    = "skiplogin";
        public const string SAVE_KEY_NEED_SIGN_OUT = "needsignout";
        public const string SAVE_KEY_FIRST_RUN     = "firstrun";
        public const string SAVE_KEY_TOKEN         = "tokenkey";
    }
}
