/*
 * Checks that saved settings come back after a restart and that unreadable stored values fall back
 * to defaults. A test saves through the window's button and then calls Restart, which reads back
 * what was left, so the order of save, close and restart matters.
 */
using System.Drawing;
using Microsoft.Win32;
using Xunit;

namespace SchemaMaker.Tests
{
    public class SettingsTests : Host
    {
        [Fact]
        public void SavedSettingsComeBackOnTheNextStart()
        {
            // The profile first points KNField at the address attribute, so reading
            // "75:32:040512:101" as KadNum after the restart shows that the saved "КН" wins over
            // the profile.
            DataStore store = Start(StartTests.Lots, "ZU:KNField=Адрес").store;
            store.KNField = "КН";
            store.KvartalNumberField = "КН";
            store.Width1 = "12";
            store.LineColorC1 = Color.Red;
            store.Precision = "2";
            store.AutoTZUsing = false;
            // The active layer is ZU, so the block layer becomes the parcels' layer; with the
            // block number read from КН, the block number becomes P1's full number.
            Click("Слой кварталов = активный");
            Click("Сохранить настройки");
            Window.Close();
            store = Restart().store;

            Assert.Equal("КН", store.KNField);
            Assert.Equal("75:32:040512:101", store.lots[0].KadNum);
            Assert.Equal("Кадастр/Участки", store.KvartalLayerName);
            Assert.Equal("75:32:040512:101", store.Kvartal);
            Assert.Equal("12", store.Width1);
            Assert.Equal(Color.Red.ToArgb(), store.LineColorC1.ToArgb());
            Assert.Equal("2", store.Precision);
            Assert.False(store.AutoTZUsing);
            Assert.Empty(messages);
        }

        [Fact]
        public void AnInvalidKeyLeavesTheAddInLocked()
        {
            DataStore store = Start(StartTests.Lots).store;
            store.Key = "SM100";
            Click("Сохранить настройки");
            store = Restart().store;

            Assert.True(store.iSlocked());
            Assert.Contains("демо", Window.Text);
            // After the rejected key is saved and the add-in restarted, no Key value is expected
            // under the Shemamaker key.
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Velrevan\Shemamaker").GetValue("Key"));
        }

        [Fact]
        public void UnreadableAutoZoneAndPrecisionReadAsFalseAndZero()
        {
            // Written before Start so that the first run meets it. "два" is not a number and "да"
            // is not a boolean, so the test expects "0" and false.
            Registry.CurrentUser.CreateSubKey(@"Software\Velrevan\Shemamaker2").SetValue("Prec", "два");
            DataStore store = Start(StartTests.Lots, ":AutoTZUsing=да").store;

            Assert.False(store.AutoTZUsing);
            Assert.Equal("0", store.Precision);
        }
    }
}
