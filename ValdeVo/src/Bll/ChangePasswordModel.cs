/*
 * Carries a user ID and a new password; TennantApi.ChangePassword sends it and expects a Tennant
 * back.
 */
namespace ValdeVo.Bll
{
    public class ChangePasswordModel
    {
        public long ID { get; set; }

        public string Password { get; set; }
    }
}
