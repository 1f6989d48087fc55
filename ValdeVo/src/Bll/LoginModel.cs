/*
 * Holds the sign-in details that TennantApi.Login sends: an email, a password, a Reset flag and
 * screen measurements.
 */
namespace ValdeVo.Bll
{
    public class LoginModel
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public bool Reset { get; set; }

        /// <summary>
        /// Width, Height and Density can be read by anyone, but only code in this assembly can set
        /// them.
        /// </summary>
        public double Width { get; internal set; }
        public double Height { get; internal set; }
        public double Density { get; internal set; }
    }
}
