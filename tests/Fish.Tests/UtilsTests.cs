/*
 * Tests for the Utils helpers and SyncOne: CDN download with fallback and saving to disk, HTTP GET
 * result codes, and the format checks for ID card numbers, phone numbers and verification codes.
 * The network tests run against local CdnServer instances and advance frames until the callbacks
 * have fired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void SyncFallsBackToTheBackupCdnAndSavesTheFile()
        {
            Fixture.EmptyScene();
            using (CdnServer broken = new CdnServer())
            using (CdnServer backup = new CdnServer())
            {
                Global.cdnUrl1 = broken.url;
                Global.cdnUrl2 = backup.url;
                // The GUID keeps the file name unique, so a file left by an earlier run under the
                // persistent data path cannot make the test pass.
                string name = "utils_test_" + Guid.NewGuid().ToString("N") + ".txt";
                string served = "/" + Global.cdnVer + "/" + Global.platform + "/" + name;
                backup.files[served] = "bundle data";
                string path = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, name);
                List<string> finished = new List<string>();

                SyncOne.Sync(name, null, (file, success) => finished.Add(file + ":" + success));
                // The callback arrives on a later frame, so the test advances frames until it has
                // been invoked.
                Fixture.FramesUntil(() => finished.Count > 0);

                Assert.Equal(new[] { name + ":True" }, finished);
                // The test expects two requests to the first CDN before a single request to the
                // backup.
                Assert.Equal(2, broken.Hits(served));
                Assert.Equal(1, backup.Hits(served));
                Assert.Equal("bundle data", File.ReadAllText(path));
                File.Delete(path);
            }
        }

        [Fact]
        public void HttpGetGivesTheBodyOrTheErrorCode()
        {
            Fixture.EmptyScene();
            using (CdnServer broken = new CdnServer())
            using (CdnServer ok = new CdnServer())
            {
                ok.files["/status.txt"] = "{\"code\":0}";
                List<string> results = new List<string>();
                Utils.HttpGet2(ok.url + "status.txt", 5000, (code, text) => results.Add(code + " " + text));
                Utils.HttpGet(broken.url + "status.txt", 5, (code, text) => results.Add(code.ToString()));
                // This goes to a loopback port the test expects to be unreachable, giving a third
                // failing result.
                Utils.HttpGet2("http://127.0.0.1:1/", 5000, (code, text) => results.Add(code.ToString()));
                Fixture.FramesUntil(() => results.Count == 3);

                // Callbacks can arrive in any order, so sorting means only the set of results is
                // checked, not which call produced which.
                results.Sort(StringComparer.Ordinal);
                Assert.Equal(new[] { "-1", "-2", "0 {\"code\":0}" }, results);
            }
        }

        [Fact]
        public void SignUpAndRealNameFormatChecks()
        {
            Assert.True(Utils.CheckIDCard18("11010519491231002X"));
            // The final X is accepted in either case.
            Assert.True(Utils.CheckIDCard18("11010519491231002x"));
            // The 29 February date is accepted because 2000 is a leap year.
            Assert.True(Utils.CheckIDCard18("440301200002291237"));
            Assert.False(Utils.CheckIDCard18("110105194912310021"));  // wrong check digit
            Assert.False(Utils.CheckIDCard18("440301200102291234"));  // no 29 February in 2001
            Assert.False(Utils.CheckIDCard18("990105194912310023"));  // no such province
            Assert.False(Utils.CheckIDCard18("11010519491231002"));
            Assert.True(Utils.CheckIDCard15("110105491231002"));
            Assert.False(Utils.CheckIDCard15("110105491331002"));
            Assert.False(Utils.CheckIDCard15("11010549123100X"));

            // An 11-digit number starting with 13 passes, while one starting with 12 fails.
            Assert.True(Utils.CheckPhoneNumberFormat("13812345678"));
            Assert.False(Utils.CheckPhoneNumberFormat("12812345678"));
            Assert.False(Utils.CheckPhoneNumberFormat("1381234567"));
            Assert.False(Utils.CheckPhoneNumberFormat("138123456789"));
            Assert.True(Utils.CheckVerificationCodeFormat("123456"));
            Assert.False(Utils.CheckVerificationCodeFormat("12a456"));
        }
    }
}
