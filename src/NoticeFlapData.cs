/*
 * A single shared instance, inst, holding notice flags, a notice count and a user id.
 */
using Fish;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class NoticeFlapData
{
    public bool isInitFlap = false;
    public bool needFlapFace = false;
    public int noticeCount = 0;

    public bool hasShowFlap = false;

    public long FlapUserId = 0;

    public static NoticeFlapData inst = new NoticeFlapData();
}
