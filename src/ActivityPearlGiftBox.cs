/*
 * An empty window type that derives from WindowBase.
 */
using Fish;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ActivityPearlGiftBox : WindowBase 
{

}
