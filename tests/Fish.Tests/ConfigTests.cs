/*
 * Loads the shipped config bundle through Config.Init and checks several things: the tables are
 * present, decimals parse under a comma-decimal culture, and every string_ key named in the source
 * has a text. A patched copy then shows how short rows, weapon gaps and escaped newlines are
 * handled. That copy is written where Init picks it up, and the finally block deletes it and
 * re-runs Init so later tests see the shipped tables.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ShippedConfigBundleHoldsEveryTableTheLoadersRead()
        {
            Config.Init();

            foreach (string table in new[] { "ct_fish_type", "ct_fish_path", "ct_fish_track" })
            {
                Assert.NotNull(Asset.LoadText(table));
            }
            Assert.Equal(10, Config.GetWeapon(2110).multiple);

            // The tables' decimals read the same where a comma is the decimal separator.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Config.Init();
                Assert.Equal(0.2f, Config.GetWeapon(2101).cooldown);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EveryTextKeyTheCodeAndTheServerNameHasItsText()
        {
            Config.Init();
            string root = System.IO.Path.Combine(Application.streamingAssetsPath, "..");
            // A key named whole (not the head of one built on).
            System.Text.RegularExpressions.Regex key = new System.Text.RegularExpressions.Regex("\"(string_\\w+)\"(?!\\s*\\+)");
            // Config.Str returns an unknown key unchanged, as the last test shows, so a result
            // equal to the name marks a missing text. string_zhcn and string_en are the language
            // table's column names, not keys.
            string[] missing = new[] { "src", "stubs/Server" }
                .SelectMany(folder => Directory.GetFiles(System.IO.Path.Combine(root, folder), "*.cs"))
                .SelectMany(file => key.Matches(File.ReadAllText(file)).Select(match => match.Groups[1].Value))
                .Where(name => name != "string_zhcn" && name != "string_en" && Config.Str(name) == name)
                .Distinct().ToArray();

            Assert.Empty(missing);
        }

        [Fact]
        public void RowsOfTheWrongWidthAreDroppedWeaponStepsSkipGapsAndTextsKeepTheirKeys()
        {
            string shipped = File.ReadAllText(Res.GetStreamingAssetsFilePath("config"));
            string weapons = "id\tweapon_cost\tmultiple\tcool_down\tbullet_speed\tweapon_name\taddition\n";
            string language = "id\tstring_zhcn\tstring_en\n";
            // Each Replace only takes effect if the header line matches the bundle exactly, and
            // the new rows go right under it. 7103 has two fields and must be dropped, and there
            // is no 7104, so the next step from 7102 is 7105.
            string test = shipped
                .Replace(weapons, weapons + "7101\t1\t1\t0.2\t12\tA\t0\n7102\t2\t2\t0.2\t12\tB\t0\n7103\t3\n7105\t5\t5\t0.2\t12\tE\t0\n")
                .Replace(language, language + "two_lines\ta\\nb\ta\\nb\n");
            string path = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, "config");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, test);
            int min = PlayerInfo.WeaponInfo.minWeaponId, max = PlayerInfo.WeaponInfo.maxWeaponId;
            try
            {
                Config.Init();
                PlayerInfo.WeaponInfo.minWeaponId = 7101;
                PlayerInfo.WeaponInfo.maxWeaponId = 7105;

                Assert.Null(Config.GetWeapon(7103));
                Assert.Equal(7105, Config.GetNextWeaponId(7102));
                Assert.Equal(7102, Config.GetPrevWeaponId(7105));
                // At either end the step stays put: the next of the highest and the previous of
                // the lowest return the same id.
                Assert.Equal(7105, Config.GetNextWeaponId(7105));
                Assert.Equal(7101, Config.GetPrevWeaponId(7101));
                Assert.Equal("a\nb", Config.Str("two_lines"));
                Assert.Equal("a\\nb", Config.StrTrans("two_lines"));
                Assert.Equal("no_such_key", Config.Str("no_such_key"));
            }
            finally
            {
                PlayerInfo.WeaponInfo.minWeaponId = min;
                PlayerInfo.WeaponInfo.maxWeaponId = max;
                File.Delete(path);
                Config.Init();
            }
        }
    }
}
