// Stand-in for the host program's sign-in component, which can't be had here. It exports the
// ComponentParts.IMenu contract for MEF and grants what signin.txt beside its DLL gives it
// (Grant=codes separated by commas, to the component Component= names; UserName=, UserNo=); the
// environment variables SIGNIN_GRANT, SIGNIN_COMPONENT, SIGNIN_USERNAME and SIGNIN_USERNO override
// it. An empty grant, or another component, gets nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using ComponentParts;

namespace SignInStandIn
{
    [Export(typeof(IMenu))]
    public class SignInMenu : IMenu
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        [ImportingConstructor]
        public SignInMenu([Import("SystemConfig")] Dictionary<string, string> systemConfig)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(SignInMenu).Assembly.Location), "signin.txt");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file).Where(l => l.Contains("=")))
                    settings[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
        }

        private string Setting(string name, string variable)
        {
            string value;
            return Environment.GetEnvironmentVariable(variable) ?? (settings.TryGetValue(name, out value) ? value : "");
        }

        public List<string> IGetAuthByMenuNo(string menuNo)
        {
            if (menuNo != Setting("Component", "SIGNIN_COMPONENT"))
                return new List<string>();
            return Setting("Grant", "SIGNIN_GRANT").Split(',').Select(s => s.Trim()).Where(s => s != "").ToList();
        }

        public string IUserName { get { return Setting("UserName", "SIGNIN_USERNAME"); } }

        public string IUserNo { get { return Setting("UserNo", "SIGNIN_USERNO"); } }
    }
}
