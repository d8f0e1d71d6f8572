/*
 * Starts the app as the phone stand-in does, against one servers' stand-in for the whole run,
 * with a new data folder for each phone. The phone's tests run one at a time: Forms keeps one
 * application per process.
 */
using Norrilin.Stubs.Phone;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Norrilin.Tests
{
    public static class Phone
    {
        public const string Email = "ada.tester@customer.example";
        public const string Password = "Furnace-2024";

        public static readonly string Outbox = Path.Combine(Path.GetTempPath(), "norrilin-tests-" + Guid.NewGuid().ToString("N"), "outbox");

        private static readonly Lazy<string> Server = new Lazy<string>(() => Norrilin.Stubs.Phone.Program.StartServer(Outbox));

        public static PhoneHost Start(string dataFolder = null)
        {
            return new PhoneHost(Server.Value, dataFolder ?? Path.Combine(Path.GetDirectoryName(Outbox), Guid.NewGuid().ToString("N")));
        }

        public static PhoneHost SignedIn()
        {
            var phone = Start();
            phone.Screen.Do($"type EmailInput {Email}");
            phone.Screen.Do($"type PasswordInput {Password}");
            phone.Screen.Do("press LoginCommand");
            return phone;
        }
    }
}
