// Stand-in for the CTI ActiveX control's wrapper (namespace AxNXCAPI3XLib): Mono cannot host the
// ActiveX control, so these plain controls keep only the members that SoftPhone uses, and one
// Raise call per event, standing for the CTI reporting that event.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxNXCAPI3XLib
{
    public delegate void _DNXCAPI3XEvtEvents_nxcapieventgetEventHandler(object sender, _DNXCAPI3XEvtEvents_nxcapieventgetEvent e);
    public delegate void _DNXCAPI3XEvents_nxcapiagentStatusGetvalueEventHandler(object sender, _DNXCAPI3XEvents_nxcapiagentStatusGetvalueEvent e);
    public delegate void _DNXCAPI3XEvents_nxcapimultiagentgetvalueEventHandler(object sender, _DNXCAPI3XEvents_nxcapimultiagentgetvalueEvent e);
    public delegate void _DNXCAPI3XEvents_NxcapiagentStatusGetXvalueEventHandler(object sender, _DNXCAPI3XEvents_NxcapiagentStatusGetXvalueEvent e);

    public class _DNXCAPI3XEvtEvents_nxcapieventgetEvent
    {
        public int eventKind;
    }

    public class _DNXCAPI3XEvents_nxcapiagentStatusGetvalueEvent
    {
        public string agentid;
        public int group;
        public int part;
        public int mode;
    }

    public class _DNXCAPI3XEvents_nxcapimultiagentgetvalueEvent
    {
        public string agentid;
        public string devicedn;
    }

    public class _DNXCAPI3XEvents_NxcapiagentStatusGetXvalueEvent
    {
        public string agentid;
        public int dn;
        public int group;
        public int part;
        public string szname;
        public int mode;
    }

    public class AxNXCAPI3XEvt : Control, ISupportInitialize
    {
        /// <summary>
        /// In this stub, OcxState only stores what it is given. On a real AxHost wrapper, setting
        /// it applies the saved state to the ActiveX control.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public event _DNXCAPI3XEvtEvents_nxcapieventgetEventHandler nxcapieventget;

        /// <summary>
        /// These do nothing here. In the wrapper's AxHost base, EndInit finishes setting up the
        /// ActiveX control.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { }

        public void RaiseNxcapieventget(int eventKind)
        {
            nxcapieventget?.Invoke(this, new _DNXCAPI3XEvtEvents_nxcapieventgetEvent { eventKind = eventKind });
        }
    }

    public class AxNXCAPI3X : Control, ISupportInitialize
    {
        public AxHost.State OcxState { get; set; }

        public event _DNXCAPI3XEvents_nxcapiagentStatusGetvalueEventHandler nxcapiagentStatusGetvalue;
        public event _DNXCAPI3XEvents_nxcapimultiagentgetvalueEventHandler nxcapimultiagentgetvalue;
        public event _DNXCAPI3XEvents_NxcapiagentStatusGetXvalueEventHandler NxcapiagentStatusGetXvalue;

        public void BeginInit() { }

        public void EndInit() { }

        public void RaiseNxcapiagentStatusGetvalue(string agentid, int group, int part, int mode)
        {
            nxcapiagentStatusGetvalue?.Invoke(this, new _DNXCAPI3XEvents_nxcapiagentStatusGetvalueEvent { agentid = agentid, group = group, part = part, mode = mode });
        }

        public void RaiseNxcapimultiagentgetvalue(string agentid, string devicedn)
        {
            nxcapimultiagentgetvalue?.Invoke(this, new _DNXCAPI3XEvents_nxcapimultiagentgetvalueEvent { agentid = agentid, devicedn = devicedn });
        }

        public void RaiseNxcapiagentStatusGetXvalue(string agentid, int dn, int group, int part, string szname, int mode)
        {
            NxcapiagentStatusGetXvalue?.Invoke(this, new _DNXCAPI3XEvents_NxcapiagentStatusGetXvalueEvent { agentid = agentid, dn = dn, group = group, part = part, szname = szname, mode = mode });
        }
    }
}
