// Stand-in for the server (the back end with its sign-in), which is not rebuilt: an in-process
// plain server that records what it receives, accepts uploaded transitions and sends back at
// activation only the data its caller gave it; when its caller sets RefuseWith, it refuses
// uploads with that message.
using System.Collections.Generic;
using System.Xml.Linq;
using Ifs.Uma.Data.Transitions;

namespace Ifs.Cloud.Client
{
    public class CloudServer
    {
        /// <summary>The client info received at activation.</summary>
        public ClientInfo ClientInfo { get; private set; }

        /// <summary>The activation request received.</summary>
        public ActivateResource Activation { get; private set; }

        /// <summary>The transitions accepted, in the order received.</summary>
        public List<TransitionRow> Received { get; } = new List<TransitionRow>();

        /// <summary>The user's data sent to the app at activation, in the try-me data's format; none when not given.</summary>
        public XDocument ActivationData { get; set; }

        /// <summary>When set, every upload is refused with this message.</summary>
        public string RefuseWith { get; set; }

        internal void Activate(ClientInfo clientInfo, ActivateResource resource)
        {
            ClientInfo = clientInfo;
            Activation = resource;
        }

        internal string Upload(TransitionRow transition)
        {
            if (RefuseWith != null) return RefuseWith;
            Received.Add(transition);
            return null;
        }
    }
}
