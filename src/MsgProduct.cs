/*
 * A field-only delivery shape. content2 maps string keys to int values, and artifactAddition may
 * be null.
 */
using System.Collections.Generic;

namespace Fish
{
    /// <summary>A bought product delivered (prod_delivery).</summary>
    public class MsgProductDelivery
    {
        public bool isError;
        public string prodId;
        public Dictionary<string, int> content2;
        public int chip;
        public MsgArtifactAddition artifactAddition;
    }
}
