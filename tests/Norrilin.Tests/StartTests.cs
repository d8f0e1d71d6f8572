/*
 * Drives the app from launch through sign-in on a simulated phone: the login screen shows first, a
 * wrong password raises an alert and leaves the user there, the right password lands on the home
 * screen, and the side menu ends with a LOGOUT entry.
 */
using Xunit;

namespace Norrilin.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppStartsOnLoginAndSignsInToHomeWithItsMenu()
        {
            var phone = Phone.Start();
            Assert.Contains("button LoginCommand: Login", phone.Screen.Render());

            phone.Screen.Do($"type EmailInput {Phone.Email}");
            phone.Screen.Do("type PasswordInput wrong");
            Assert.Contains("[alert] Login: Wrong e-mail or password.", phone.Screen.Do("press LoginCommand"));

            // Only the password is retyped; the e-mail typed before the failed attempt is still in
            // its field.
            phone.Screen.Do($"type PasswordInput {Phone.Password}");
            var home = phone.Screen.Do("press LoginCommand");
            Assert.Contains("label title: Thermal calculator", home);
            Assert.Contains("button TappedCommand[1]: Documents", home);

            var menu = phone.Screen.Do("menu");
            Assert.Contains("== Menu ==", menu);
            Assert.Contains("label Title[7]: LOGOUT", menu);
        }
    }
}
