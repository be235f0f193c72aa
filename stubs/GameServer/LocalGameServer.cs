// Stand-in for the game's server (not rebuilt): a plain HTTP listener on 127.0.0.1 that the example
// and the tests start in-process. It serves the server list and the settings files (from the
// build's Resources/GameSettings folder, and the language table beside it), checks each action's
// request signature and answers it with a signed JSON reply built from the request. Players, their
// segments and scores are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Formatting = Newtonsoft.Json.Formatting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class LocalGameServer : IDisposable
    {
        /// <summary>
        /// Runs a small HTTP/1.1 exchange by hand. AcceptLoop hands each TCP connection to Serve,
        /// which parses one request with ReadRequest, writes one reply and closes the connection.
        /// Route answers serverlist and RequestConfigPath with the list and the settings files. It
        /// treats every other path as an action whose form body goes to Answer. Action replies are
        /// JSON objects with passed set to 1 or 0, signed by SignReply with the key that the
        /// constructor reads from WebServiceConfig.xml, so that file must exist in the settings
        /// folder before construction.
        /// </summary>
        public const string CONFIG_FILE = "WebServiceConfig.xml";

        private readonly TcpListener m_pListener;
        private readonly string m_sSettingsFolder;
        private readonly string m_sKey;
        private readonly Dictionary<int, JObject> m_dPlayers = new Dictionary<int, JObject>();
        private readonly Dictionary<int, string[]> m_dSegments = new Dictionary<int, string[]>();
        private int m_iBestScore;
        private int m_iNextPlayerId = 1000;
        private volatile bool m_bRunning;

        /// <summary>When set, requests are taken and never answered (a server that does not reply in time).</summary>
        public volatile bool Mute;

        /// <summary>When set, each reply is changed after it is signed (a reply altered on the way).</summary>
        public volatile bool TamperReplies;

        /// <summary>Notifications that RequestPlayerNotifications answers, as JSON objects.</summary>
        public readonly List<JObject> Notifications = new List<JObject>();

        /// <summary>Pending rewards that RequestPlayerPendingRewards answers, as JSON objects; a collected one leaves.</summary>
        public readonly List<JObject> Rewards = new List<JObject>();

        /// <summary>The segment tags a player gets when the account sync first identifies it.</summary>
        public string[] NewPlayerSegment = new string[0];

        /// <summary>Every action received, in order.</summary>
        public readonly List<string> Actions = new List<string>();

        /// <summary>Listens on 127.0.0.1 at the port (0: any free port); serves the files of settingsFolder.</summary>
        public LocalGameServer(string sSettingsFolder, int iPort)
        {
            m_sSettingsFolder = sSettingsFolder;
            XmlDocument pConfig = new XmlDocument();
            pConfig.Load(Path.Combine(sSettingsFolder, CONFIG_FILE));
            m_sKey = pConfig.DocumentElement["SignatureKey"].InnerText;
            m_pListener = new TcpListener(IPAddress.Loopback, iPort);
            m_pListener.Start();
            m_bRunning = true;
            Task.Run(AcceptLoop);
        }

        public int Port
        {
            get { return ((IPEndPoint)m_pListener.LocalEndpoint).Port; }
        }

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public string ServerListUrl
        {
            get { return BaseUrl + "/serverlist"; }
        }

        /// <summary>Sets a player's segment tags, sent with its account syncs.</summary>
        public void SetSegment(int iPlayerId, params string[] vTags)
        {
            lock (m_dPlayers)
            {
                m_dSegments[iPlayerId] = vTags;
            }
        }

        public void Dispose()
        {
            m_bRunning = false;
            m_pListener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (m_bRunning)
            {
                TcpClient pClient;
                try
                {
                    pClient = await m_pListener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(pClient));
            }
        }

        private void Serve(TcpClient pClient)
        {
            using (pClient)
            {
                try
                {
                    NetworkStream pStream = pClient.GetStream();
                    string sMethod, sPath;
                    Dictionary<string, string> dHeaders;
                    byte[] vBody;
                    if (!ReadRequest(pStream, out sMethod, out sPath, out dHeaders, out vBody))
                    {
                        return;
                    }
                    if (Mute)
                    {
                        while (Mute && m_bRunning)
                        {
                            Thread.Sleep(20);
                        }
                        return;
                    }
                    int iStatus;
                    string sContentType;
                    byte[] vReply = Route(sMethod, sPath, dHeaders, vBody, out iStatus, out sContentType);
                    string sHead = "HTTP/1.1 " + iStatus + (iStatus == 200 ? " OK" : " Not Found") + "\r\n"
                        + "Content-Type: " + sContentType + "\r\nContent-Length: " + vReply.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] vHead = Encoding.ASCII.GetBytes(sHead);
                    pStream.Write(vHead, 0, vHead.Length);
                    pStream.Write(vReply, 0, vReply.Length);
                }
                catch (IOException)
                {
                }

            }
        }

        private static bool ReadRequest(Stream pStream, out string sMethod, out string sPath, out Dictionary<string, string> dHeaders, out byte[] vBody)
        {
            sMethod = sPath = null;
            vBody = new byte[0];
            dHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string sLine = ReadLine(pStream);
            if (string.IsNullOrEmpty(sLine))
            {
                return false;
            }
            string[] vParts = sLine.Split(' ');
            sMethod = vParts[0];
            sPath = vParts.Length > 1 ? vParts[1] : "/";
            while (!string.IsNullOrEmpty(sLine = ReadLine(pStream)))
            {
                int iColon = sLine.IndexOf(':');
                if (iColon > 0)
                {
                    dHeaders[sLine.Substring(0, iColon).Trim()] = sLine.Substring(iColon + 1).Trim();
                }
            }
            string sLength;
            if (dHeaders.TryGetValue("Content-Length", out sLength))
            {
                vBody = new byte[int.Parse(sLength)];
                int iRead = 0;
                while (iRead < vBody.Length)
                {
                    int iCount = pStream.Read(vBody, iRead, vBody.Length - iRead);
                    if (iCount <= 0)
                    {
                        break;
                    }
                    iRead += iCount;
                }
            }
            return true;
        }

        private static string ReadLine(Stream pStream)
        {
            StringBuilder pBuilder = new StringBuilder();
            int iByte;
            while ((iByte = pStream.ReadByte()) != -1 && iByte != '\n')
            {
                if (iByte != '\r')
                {
                    pBuilder.Append((char)iByte);
                }
            }
            return pBuilder.ToString();
        }

        private byte[] Route(string sMethod, string sPath, Dictionary<string, string> dHeaders, byte[] vBody, out int iStatus, out string sContentType)
        {
            iStatus = 200;
            sContentType = "application/json";
            string[] vSegments = sPath.Split('?')[0].Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (vSegments.Length == 1 && vSegments[0] == "serverlist")
            {
                return Encoding.UTF8.GetBytes(new JArray(BaseUrl).ToString(Formatting.None));
            }
            if (vSegments.Length >= 2 && vSegments[0] == "RequestConfigPath")
            {
                // RequestConfigPath/<client id>/<segment>/<file>: the same files for every client and segment.
                string sFile = SettingsFile(vSegments[vSegments.Length - 1]);
                if (vSegments.Length == 4 && sFile != null)
                {
                    sContentType = "text/xml";
                    return File.ReadAllBytes(sFile);
                }
                iStatus = 404;
                return Encoding.UTF8.GetBytes("not found");
            }
            List<KeyValuePair<string, string>> lForm = ParseForm(Encoding.UTF8.GetString(vBody));
            string sAction = string.Join("/", vSegments);
            lock (Actions)
            {
                Actions.Add(sAction);
            }
            JObject pReply;
            string sSignature;
            dHeaders.TryGetValue("sig", out sSignature);
            // A request without a sig header skips the check. Only a signature that is sent and
            // differs from the MD5 of the form values, joined in their order with the key
            // appended, gives the failure reply.
            if (sSignature != null && sSignature != Sign(string.Concat(lForm.Select(p => p.Value))))
            {
                pReply = Fail("wrong request signature");
            }
            else
            {
                pReply = Answer(sAction, lForm.ToDictionary(p => p.Key, p => p.Value));
            }
            pReply["sig"] = SignReply(pReply);
            if (TamperReplies)
            {
                pReply["passed"] = 2;
            }
            return Encoding.UTF8.GetBytes(pReply.ToString(Formatting.None));
        }

        private string SettingsFile(string sName)
        {
            string sPath;
            return Path.GetExtension(sName) == ".xml" && SettingsFiles().TryGetValue(Path.GetFileNameWithoutExtension(sName), out sPath) ? sPath : null;
        }

        /// <summary>The files served, by name: the settings XML files, and the language table kept beside their folder.</summary>
        private SortedDictionary<string, string> SettingsFiles()
        {
            SortedDictionary<string, string> dFiles = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (string sFile in Directory.GetFiles(m_sSettingsFolder, "*.xml"))
            {
                if (Path.GetFileName(sFile) != CONFIG_FILE)
                {
                    dFiles[Path.GetFileNameWithoutExtension(sFile)] = sFile;
                }
            }
            string sTable = Path.Combine(m_sSettingsFolder, "..", Solmevio.Localization.Lokaki.RESOURCE_NAME + ".txt");
            if (File.Exists(sTable))
            {
                dFiles[Solmevio.Localization.Lokaki.RESOURCE_NAME] = sTable;
            }
            return dFiles;
        }

        private static List<KeyValuePair<string, string>> ParseForm(string sBody)
        {
            List<KeyValuePair<string, string>> lForm = new List<KeyValuePair<string, string>>();
            foreach (string sPair in sBody.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int iEquals = sPair.IndexOf('=');
                string sKey = iEquals < 0 ? sPair : sPair.Substring(0, iEquals);
                string sValue = iEquals < 0 ? string.Empty : sPair.Substring(iEquals + 1);
                lForm.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(sKey.Replace('+', ' ')), Uri.UnescapeDataString(sValue.Replace('+', ' '))));
            }
            return lForm;
        }

        private JObject Answer(string sAction, Dictionary<string, string> dForm)
        {
            string sValue;
            int iPlayerId = dForm.TryGetValue("player_id", out sValue) ? ParseInt(sValue) : 0;
            switch (sAction)
            {
                case "#test":
                    return Pass(new JObject(new JProperty("time", DateTimeOffset.UtcNow.ToUnixTimeSeconds())));
                case "RequestSettingsChangedDates":
                    JObject pDates = new JObject();
                    foreach (KeyValuePair<string, string> pFile in SettingsFiles())
                    {
                        pDates[pFile.Key] = new DateTimeOffset(File.GetLastWriteTimeUtc(pFile.Value)).ToUnixTimeSeconds();
                    }
                    return Pass(pDates);
                case "ProcessSavePlayerProgress":
                    lock (m_dPlayers)
                    {
                        m_dPlayers[iPlayerId] = ParseObject(dForm, "save_data");
                    }
                    return Pass(new JObject(new JProperty("player_id", iPlayerId)));
                case "ProcessVerifyAccountSynchronization":
                case "ProcessVerifyPlayerSyncFacebook":
                    return Synchronize(iPlayerId, ParseObject(dForm, "save_data"));
                case "ProcessFacebookFriends":
                    JArray pFriends = dForm.TryGetValue("friends", out sValue) ? JArray.Parse(sValue) : new JArray();
                    return Pass(new JObject(new JProperty("friends", pFriends.Count)));
                case "ProcessAddLeaderboardScore":
                    int iScore = dForm.TryGetValue("score", out sValue) ? ParseInt(sValue) : 0;
                    m_iBestScore = Math.Max(m_iBestScore, iScore);
                    return Pass(new JObject(new JProperty("score", iScore), new JProperty("best", m_iBestScore)));
                case "RequestPlayerPendingRewards":
                    lock (Rewards)
                    {
                        return Pass(new JArray(Rewards.Select(r => (object)r.DeepClone())));
                    }
                case "ProcessCollectReward":
                    int iRewardId = dForm.TryGetValue("reward_id", out sValue) ? ParseInt(sValue) : -1;
                    lock (Rewards)
                    {
                        return Rewards.RemoveAll(r => (int?)r["id"] == iRewardId) > 0 ? Pass(new JObject(new JProperty("id", iRewardId))) : Fail("no pending reward " + iRewardId);
                    }
                case "RequestPlayerNotifications":
                    lock (Notifications)
                    {
                        return Pass(new JArray(Notifications.Select(n => (object)n.DeepClone())));
                    }
                case "ProcessReceiptValidation":
                    return ValidateStoreReceipt(dForm.TryGetValue("receipt", out sValue) ? sValue : null);
                default:
                    return Fail("unknown action " + sAction);
            }
        }

        /// <summary>A player without an id (or unknown here) gets one, and its data back as mandatory.</summary>
        private JObject Synchronize(int iPlayerId, JObject pSave)
        {
            lock (m_dPlayers)
            {
                bool bMandatory = false;
                if (iPlayerId <= 0 || !m_dPlayers.ContainsKey(iPlayerId))
                {
                    bMandatory = true;
                    iPlayerId = iPlayerId > 0 ? iPlayerId : m_iNextPlayerId++;
                    if (pSave["profile"] is JObject pProfile)
                    {
                        pProfile["PlayerId"] = iPlayerId;
                    }
                    m_dPlayers[iPlayerId] = pSave;
                    if (!m_dSegments.ContainsKey(iPlayerId))
                    {
                        m_dSegments[iPlayerId] = NewPlayerSegment;
                    }
                }
                JObject pResult = new JObject(
                    new JProperty("mandatory", bMandatory),
                    new JProperty("player_id", iPlayerId),
                    new JProperty("player_data", m_dPlayers[iPlayerId].DeepClone()),
                    new JProperty("custom_data", "{}"));
                // The segment in the list form the client parses: "[tag1 tag2 ]".
                string[] vTags;
                if (m_dSegments.TryGetValue(iPlayerId, out vTags) && vTags.Length > 0)
                {
                    pResult["segment"] = "[" + string.Join(" ", vTags) + " ]";
                }
                return Pass(pResult);
            }
        }

        private static JObject ParseObject(Dictionary<string, string> dForm, string sKey)
        {
            string sValue;
            if (dForm.TryGetValue(sKey, out sValue))
            {
                try
                {
                    return JObject.Parse(sValue);
                }
                catch (JsonException)
                {
                }
            }
            return new JObject();
        }

        private static int ParseInt(string sValue)
        {
            int iValue;
            return int.TryParse(sValue, out iValue) ? iValue : 0;
        }

        private static JObject Pass(JToken pResult)
        {
            return new JObject(new JProperty("passed", 1), new JProperty("result", Canonical(pResult)));
        }

        private static JObject Fail(string sError)
        {
            return new JObject(new JProperty("passed", 0), new JProperty("error", sError));
        }

        /// <summary>Whole floating numbers written as integers, as the client's JSON writer does.</summary>
        private static JToken Canonical(JToken pToken)
        {
            IEnumerable<JToken> lTokens = pToken is JContainer ? ((JContainer)pToken).DescendantsAndSelf() : new[] { pToken };
            foreach (JValue pValue in lTokens.OfType<JValue>().ToList())
            {
                if (pValue.Type == JTokenType.Float)
                {
                    double dValue = pValue.Value<double>();
                    if (dValue == Math.Floor(dValue) && Math.Abs(dValue) < 1e15)
                    {
                        pValue.Value = (long)dValue;
                    }
                }
            }
            return pToken;
        }

        private string Sign(string sText)
        {
            byte[] vHash = MD5.HashData(Encoding.UTF8.GetBytes(sText + m_sKey));
            return Convert.ToHexString(vHash).ToLowerInvariant();
        }

        /// <summary>Reply signature: its JSON with no spaces or backslashes, characters sorted, then signed.</summary>
        private string SignReply(JObject pReply)
        {
            // Sorting the characters makes the signature independent of property order:
            // {"b":1,"a":2} and {"a":2,"b":1} give the same sorted text and so the same signature.
            char[] vChars = pReply.ToString(Formatting.None).Replace(" ", string.Empty).Replace("\\", string.Empty).ToCharArray();
            Array.Sort(vChars);
            return Sign(new string(vChars));
        }
    }
}
