/*
 * Tests the resource sync against a local CdnServer. Res.SyncManifest compares the md5 in
 * status.txt with the stored manifest and fetches manifest.txt only when they differ.
 * Res.CheckGroups measures what a group lacks on disk, and Res.SyncGroups downloads just that
 * part. Each test first calls UseCdn, which points Global at the server and at a version folder no
 * other call shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class ResTests
    {
        /// <summary>
        /// Gives the UTF-8 text's MD5 as uppercase hex. Callers lowercase it where the test needs
        /// the lowercase form to be accepted too.
        /// </summary>
        private static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>A fresh version folder, and a CDN serving it.</summary>
        private static string UseCdn(CdnServer cdn)
        {
            Fixture.EmptyScene();
            // A new GUID per call makes the version, and so the returned folder path, unique to
            // this call.
            Global.cdnVer = "res-test-" + Guid.NewGuid().ToString("N");
            // Both CDN URLs name the same server, so whichever one the code uses is answered.
            Global.cdnUrl1 = Global.cdnUrl2 = cdn.url;
            return "/" + Global.cdnVer + "/" + Global.platform + "/";
        }

        [Fact]
        public void ChangedManifestIsFetchedAndOnlyMissingFilesOfAGroupAreDownloaded()
        {
            using CdnServer cdn = new CdnServer();
            string dir = UseCdn(cdn);
            // An entry before any group is in none; an md5 may be written in either case.
            string manifest = "fish_z 1 " + Md5("Z") + "\nbase\nfish_a 5 " + Md5("AAAAA").ToLowerInvariant() + "\nfish_b 3 " + Md5("BBB") + "\nlobby\nfish_c 1 " + Md5("C") + "\n";
            cdn.files[dir + "manifest.txt"] = manifest;
            // The status file holds the manifest's md5; the sync compares it with the local copy
            // to decide whether to fetch.
            cdn.files[dir + "status.txt"] = Md5(manifest).ToLowerInvariant() + "\n";
            // Only fish_b is served. Of base's two files, it is the one that will still be
            // missing.
            cdn.files[dir + "fish_b"] = "BBB";

            bool? synced = null;
            Res.SyncManifest(ok => synced = ok);
            Fixture.FramesUntil(() => synced != null);
            Assert.True(synced);
            Assert.Equal(manifest, File.ReadAllText(Res.GetPersistentFilePath("manifest.txt")));

            File.WriteAllText(Res.GetPersistentFilePath("fish_a"), "AAAAA");
            List<Res.FileInfo> missing = new List<Res.FileInfo>();
            // The numbers in the manifest are sizes. Base holds fish_a (5) and fish_b (3), and
            // fish_a is on disk, so 3 bytes remain. The count is bytes, not files.
            Assert.Equal(3, Res.CheckGroups(missing, "base"));
            Assert.Equal(new[] { "fish_b" }, missing.Select(f => f.file));

            bool? done = null;
            // Returns the same 3 bytes at once, then reports success through the callback once
            // fish_b is written.
            Assert.Equal(3, Res.SyncGroups(null, ok => done = ok, "base"));
            Fixture.FramesUntil(() => done != null);
            Assert.True(done);
            Assert.Equal("BBB", File.ReadAllText(Res.GetPersistentFilePath("fish_b")));
            Assert.Equal(0, Res.CheckGroups(null, "base"));
            // fish_c is in lobby, which was not asked for, so it is never requested.
            Assert.Equal(0, cdn.Hits(dir + "fish_c"));

            synced = null;
            Res.SyncManifest(ok => synced = ok);
            Fixture.FramesUntil(() => synced != null);
            // The status md5 now matches the stored manifest, so the second sync leaves the hit
            // count at one.
            Assert.Equal(1, cdn.Hits(dir + "manifest.txt"));
        }

        [Fact]
        public void StatusHttpErrorBootsFromTheLocalManifestButNetworkErrorFails()
        {
            using CdnServer cdn = new CdnServer();
            // Nothing is registered on the server for this version, yet this first sync reports
            // true.
            UseCdn(cdn);
            List<bool> results = new List<bool>();
            Res.SyncManifest(ok => results.Add(ok));
            Fixture.FramesUntil(() => results.Count == 1);

            // Nothing normally listens on port 1, so this request fails as a connection error, not
            // an HTTP status, and the sync reports false.
            Global.cdnUrl1 = "http://127.0.0.1:1/";
            Res.SyncManifest(ok => results.Add(ok));
            Fixture.FramesUntil(() => results.Count == 2);

            Assert.Equal(new[] { true, false }, results);
        }
    }
}
