// Stand-in for the game's HTTP server (not available here): serves the patch files and asset bundles from the shipped data and
// answers the paths the game posts with the XML elements the client reads, computed from the request and a per-user store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		const int MaxTicket = 5;
		const int TicketSeconds = 600;     // below MaxTicket, one ticket comes back every 10 minutes
		static readonly Dictionary<string, int> InappCash = new Dictionary<string, int>
		{
			{ "cash_001", 35 }, { "cash_002", 60 }, { "cash_003", 130 }, { "cash_004", 420 }, { "cash_005", 750 }
		};
		// The shop's packs and their prices: coin packs by the coins bought, tickets by id and count -> "payment amount".
		static readonly Dictionary<string, string> Packs = new Dictionary<string, string>
		{
			{ "coin 10000", "cash 10" }, { "coin 55000", "cash 50" }, { "coin 132000", "cash 110" }, { "coin 312000", "cash 240" },
			{ "coin 720000", "cash 480" }, { "ticket Ticket00 1", "coin 2000" }, { "ticket Ticket01 6", "cash 5" },
			{ "ticket Ticket02 13", "cash 10" }, { "ticket Ticket03 70", "cash 50" }, { "ticket Ticket04 150", "cash 100" },
			{ "pet coin", "3500" }, { "pet cash", "30 100" }, { "pet petticket", "1" }
		};
		static readonly string[] SelectKeys = { "SelectedFigureID", "SelectedPetID", "quest", "SelectCountry" };
		static readonly string[] UpgradeKeys = { "myfigures", "mypets", "myupgrade" };

		readonly string _patchFolder;
		readonly Store _store;
		readonly HttpListener _listener = new HttpListener();
		readonly int[] _levelExp;          // cumulative EXP threshold of level k at index k (from UserLevel.xml)
		readonly string _newFigures;       // a new player's figures: figure 0 at level 1, one digit per figure of Character.xml
		readonly Dictionary<string, string> _figurePrices = new Dictionary<string, string>();   // figure id -> "payment amount" 
		readonly object _lock = new object();

		public string Url { get; private set; }

		/// <summary>Starts on 127.0.0.1 on a free port. patchFolder holds the patch files; storeFile keeps the users.</summary>
		public Server(string patchFolder, string storeFile)
		{
			_patchFolder = patchFolder;
			_store = new Store(storeFile);
			_levelExp = ReadLevels(Path.Combine(patchFolder, "gametable", "UserLevel.xml"));
			XmlDocument chars = new XmlDocument();
			chars.Load(Path.Combine(patchFolder, "gametable", "Character.xml"));
			_newFigures = "1" + new string('0', chars.GetElementsByTagName("Class").Cast<XmlNode>().Max(c => int.Parse(c.SelectSingleNode("ID").InnerText)));
			foreach (XmlNode c in chars.GetElementsByTagName("Class"))
				_figurePrices[c.SelectSingleNode("ID").InnerText] = c.SelectSingleNode("sale_type").InnerText + " " + c.SelectSingleNode("sale_cost").InnerText;
			for (int tries = 0; ; tries++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int p = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Url = "http://127.0.0.1:" + p;
				_listener.Prefixes.Clear();
				_listener.Prefixes.Add(Url + "/");
				try
				{
					_listener.Start();
					break;
				}
				catch (HttpListenerException) when (tries < 10) { }   // the free port was taken meanwhile: another
			}
			new Thread(Loop) { IsBackground = true }.Start();
		}

		bool _stopping;

		public void Dispose()
		{
			_stopping = true;
			try { _listener.Stop(); _listener.Close(); }
			catch (ObjectDisposedException) { }
		}

		static int[] ReadLevels(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			SortedDictionary<int, int> exp = new SortedDictionary<int, int>();
			foreach (XmlNode row in doc.GetElementsByTagName("Class"))
				exp[int.Parse(row.SelectSingleNode("UserLevel").InnerText)] = int.Parse(row.SelectSingleNode("EXP").InnerText);
			int[] levels = new int[exp.Keys.Max() + 1];
			foreach (var kv in exp) levels[kv.Key] = kv.Value;
			return levels;
		}

		void Loop()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = _listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			try
			{
				byte[] body;
				string path = ctx.Request.Url.AbsolutePath;
				if (ctx.Request.HttpMethod == "POST")
				{
					Dictionary<string, string> form = ReadForm(ctx.Request);
					string xml;
					lock (_lock) xml = Answer(path, form);
					body = Encoding.UTF8.GetBytes(xml);
					ctx.Response.ContentType = "text/xml";
				}
				else
				{
					body = ReadFile(Uri.UnescapeDataString(path.TrimStart('/')));
					if (body == null) ctx.Response.StatusCode = 404;
				}
				body = body ?? new byte[0];
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				if (!_stopping) Console.Error.WriteLine("GameServer: " + e.Message);   // not a request cut off by the host's exit
				try { ctx.Response.StatusCode = 500; }
				catch (Exception) { }
			}
			finally
			{
				try { ctx.Response.Close(); }
				catch (Exception) { }
			}
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			string text;
			using (StreamReader r = new StreamReader(request.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}

		/// <summary>A patch file, or an asset bundle made by zipping the folder of that name.</summary>
		byte[] ReadFile(string name)
		{
			if (name.Contains("..")) return null;
			string file = Path.Combine(_patchFolder, name);
			if (File.Exists(file)) return File.ReadAllBytes(file);
			if (!name.EndsWith(".unity3d")) return null;
			string folder = Path.Combine(_patchFolder, Path.GetFileNameWithoutExtension(name));
			if (!Directory.Exists(folder)) return null;
			using (MemoryStream m = new MemoryStream())
			{
				using (ZipArchive zip = new ZipArchive(m, ZipArchiveMode.Create, true))
					foreach (string f in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
						zip.CreateEntryFromFile(f, Path.GetFileName(f));
				return m.ToArray();
			}
		}

		// ------------------------------------------------------------------ answers

		sealed class Reply
		{
			readonly StringBuilder _sb = new StringBuilder();
			public Reply(int result) { Add("result", result); }
			public Reply Add(string name, object value)
			{
				_sb.Append('<').Append(name).Append('>').Append(SecurityElement.Escape(Convert.ToString(value, CultureInfo.InvariantCulture))).Append("</").Append(name).Append('>');
				return this;
			}
			public Reply Raw(string xml) { _sb.Append(xml); return this; }
			public override string ToString() { return "<?xml version=\"1.0\" encoding=\"utf-8\"?><root>" + _sb + "</root>"; }
		}

		string Answer(string path, Dictionary<string, string> form)
		{
			form.TryGetValue("deviceid", out string device);
			Dictionary<string, string> user = _store.Find(form.TryGetValue("userid", out string id) ? id : null, device);
			if (path == "/auth/login" && user == null) return new Reply(1).ToString();
			if (path == "/auth/login" || path == "/auth/create")
			{
				user = user ?? _store.Create(device, form.TryGetValue("nickname", out string nick) ? nick : "Player");
				string login = UserReply(user).ToString();
				_store.Save();
				return login;
			}
			if (user == null) return new Reply(2).ToString();   // unknown user
			Reply reply;
			switch (path)
			{
				case "/auth/gettoken": reply = GetToken(user); break;
				case "/lobby/buy": reply = Buy(user, form); break;
				case "/lobby/upgrade": reply = Upgrade(user, form); break;
				case "/lobby/select": reply = Select(user, form); break;
				case "/lobby/inapp_buy": reply = Inapp(user, form, false); break;
				case "/lobby/inapp_package": reply = Inapp(user, form, true); break;
				case "/stage/start": reply = SpendTickets(user, 1); break;
				case "/nonstop/start": reply = SpendTickets(user, 2); break;
				case "/stage/end": reply = StageEnd(user, form); break;
				case "/nonstop/end": reply = NonStopEnd(user, form); break;
				case "/reward/put": reply = Reward(user, form); break;
				case "/ticket/charge": reply = Charge(user); break;
				case "/attendance/get": reply = Attendance(user); break;
				case "/ranking/reward": reply = RankReward(user); break;
				case "/ranking/stage": reply = Ranking(user, "stage_" + form["stagenum"], "ranking"); break;
				case "/ranking/non_week": reply = Ranking(user, WeekKey(DateTime.Now), "week_ranking"); break;
				case "/ranking/non_season": reply = Ranking(user, SeasonKey(DateTime.Now), "season_ranking"); break;
				case "/ranking/hall_of_fame": reply = HallOfFame(); break;
				default: return new Reply(9).ToString();   // unknown path
			}
			_store.Save();
			return reply.ToString();
		}

		static int Int(Dictionary<string, string> d, string key)
		{
			return d.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0;
		}

		static Reply UserReply(Dictionary<string, string> u)
		{
			Reply r = new Reply(0);
			foreach (string k in new[] { "userid", "nickname", "level", "exp", "gamecoin", "mycash", "mypetticket", "ticket" }) r.Add(k, u[k]);
			return r.Add("ticketsec", TicketWait(u)).Add("quest", u.TryGetValue("quest", out string q) ? q : "");
		}

		Reply GetToken(Dictionary<string, string> u)
		{
			u["token"] = Guid.NewGuid().ToString("N");
			return new Reply(0).Add("token", u["token"]);
		}

		/// <summary>A buy needs the token /auth/gettoken gave (used once).</summary>
		static bool UseToken(Dictionary<string, string> u, Dictionary<string, string> form)
		{
			if (!u.TryGetValue("token", out string t) || t == "" || !form.TryGetValue("token", out string given) || given != t) return false;
			u["token"] = "";
			return true;
		}

		static string BalanceKey(string payment)
		{
			switch (payment)
			{
				case "coin": return "gamecoin";
				case "cash": return "mycash";
				case "petticket": return "mypetticket";
			}
			return null;
		}

		Reply Buy(Dictionary<string, string> u, Dictionary<string, string> form)
		{
			if (!UseToken(u, form)) return new Reply(3);
			string balance = BalanceKey(form.TryGetValue("payment", out string p) ? p : "");
			int amount = Int(form, "amount");
			string item = form.TryGetValue("itemstring", out string s) ? s : "";
			string type = form.TryGetValue("itemtype", out string t) ? t : "";
			string id = form.TryGetValue("itemid", out string i) ? i : "";
			// The price is the server's: a figure's from Character.xml, a pet draw's and a pack's from the shop's list.
			string price;
			bool priced = type == "figure" ? _figurePrices.TryGetValue(id, out price) && price == p + " " + amount
				: type == "pet" ? Packs.TryGetValue("pet " + p, out price) && price.Split(' ').Contains(amount.ToString())
				: Packs.TryGetValue(type == "coin" ? "coin " + item : "ticket " + id + " " + item, out price) && price == p + " " + amount;
			if (!priced) return new Reply(4);
			if (balance != null && Int(u, balance) < amount) return new Reply(5);
			if (balance != null) u[balance] = (Int(u, balance) - amount).ToString();
			switch (type)
			{
				case "coin": u["gamecoin"] = (Int(u, "gamecoin") + int.Parse(item)).ToString(); break;
				case "ticket": u["ticket"] = (Int(u, "ticket") + int.Parse(item)).ToString(); break;
				case "figure": u["myfigures"] = item; break;
				case "pet": u["mypets"] = item; break;
			}
			return Balances(new Reply(0), u);
		}

		static Reply Balances(Reply r, Dictionary<string, string> u)
		{
			return r.Add("gamecoin", u["gamecoin"]).Add("mycash", u["mycash"]).Add("mypetticket", u["mypetticket"]).Add("ticket", u["ticket"]);
		}

		Reply Upgrade(Dictionary<string, string> u, Dictionary<string, string> form)
		{
			if (!UseToken(u, form)) return new Reply(3);
			int coin = Int(form, "coin");
			if (!UpgradeKeys.Contains(form["type"])) return new Reply(4);
			if (Int(u, "gamecoin") < coin) return new Reply(5);
			u["gamecoin"] = (Int(u, "gamecoin") - coin).ToString();
			u[form["type"]] = form["upstring"];
			return new Reply(0).Add("type", form["type"]).Add("upstring", form["upstring"]).Add("gamecoin", u["gamecoin"]);
		}

		static Reply Select(Dictionary<string, string> u, Dictionary<string, string> form)
		{
			foreach (var kv in form)
				if (SelectKeys.Contains(kv.Key)) u[kv.Key] = kv.Value;
			return new Reply(0);
		}

		/// <summary>Credits a receipt only when the billing stand-in recorded it as paid, and only once.</summary>
		Reply Inapp(Dictionary<string, string> u, Dictionary<string, string> form, bool package)
		{
			if (!UseToken(u, form)) return new Reply(3);
			string receipt = form.TryGetValue("receipt", out string r) ? r : "";
			if (!Soomla.Store.SoomlaStore.IsPaid(receipt) || !Soomla.Store.SoomlaStore.ReadReceipt(receipt, out _, out string product, out string token))
				return new Reply(4);
			if (package != (product == "package_001")) return new Reply(4);
			if (_store.ReceiptUsed(token)) return new Reply(6);
			_store.UseReceipt(token);
			if (!package)
			{
				if (!InappCash.TryGetValue(product, out int cash)) return new Reply(4);
				u["mycash"] = (Int(u, "mycash") + cash).ToString();
				return new Reply(0).Add("mycash", u["mycash"]);
			}
			// Start package: tickets, pet tickets, cash and coins.
			u["ticket"] = (Int(u, "ticket") + 5).ToString();
			u["mypetticket"] = (Int(u, "mypetticket") + 3).ToString();
			u["mycash"] = (Int(u, "mycash") + 100).ToString();
			u["gamecoin"] = (Int(u, "gamecoin") + 10000).ToString();
			return Balances(new Reply(0), u).Add("myfigures", u.TryGetValue("myfigures", out string f) ? f : _newFigures);
		}

		static Reply SpendTickets(Dictionary<string, string> u, int count)
		{
			if (Int(u, "ticket") < count) return new Reply(5);
			TicketWait(u);
			u["ticket"] = (Int(u, "ticket") - count).ToString();
			return new Reply(0).Add("ticket", u["ticket"]).Add("ticketsec", TicketWait(u));
		}

		static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		/// <summary>Seconds until the next ticket (0 when due). Below MaxTicket the refill clock runs ("ticketdue", unix seconds);
		/// it starts when the count drops below MaxTicket and stops at MaxTicket.</summary>
		static long TicketWait(Dictionary<string, string> u)
		{
			if (Int(u, "ticket") >= MaxTicket)
			{
				u.Remove("ticketdue");
				return 0;
			}
			if (!u.ContainsKey("ticketdue")) u["ticketdue"] = (Now() + TicketSeconds).ToString();
			return Math.Max(0, long.Parse(u["ticketdue"]) - Now());
		}

		/// <summary>One ticket back when its time has come, never above MaxTicket.</summary>
		static Reply Charge(Dictionary<string, string> u)
		{
			if (Int(u, "ticket") < MaxTicket && TicketWait(u) == 0)
			{
				u["ticketdue"] = (long.Parse(u["ticketdue"]) + TicketSeconds).ToString();
				u["ticket"] = (Int(u, "ticket") + 1).ToString();
			}
			return new Reply(0).Add("ticket", u["ticket"]).Add("ticketsec", TicketWait(u));
		}

		/// <summary>Adds exp and moves the level up by the UserLevel thresholds; answers the totals.</summary>
		Reply AddExp(Reply r, Dictionary<string, string> u, int exp)
		{
			int total = Int(u, "exp") + exp;
			int level = Int(u, "level");
			while (level + 1 < _levelExp.Length && total >= _levelExp[level + 1]) level++;
			u["exp"] = total.ToString();
			u["level"] = level.ToString();
			return r.Add("playerexp", total).Add("level", level);
		}

		Reply StageEnd(Dictionary<string, string> u, Dictionary<string, string> form)
		{
			string key = "stage_" + Int(form, "stagenum");
			int point = Int(form, "point");
			bool record = point > Int(u, key);
			if (record) u[key] = point.ToString();
			u["mission_" + Int(form, "stagenum")] = form.TryGetValue("mission", out string m) ? m : "";
			u["gamecoin"] = (Int(u, "gamecoin") + Int(form, "getcoin")).ToString();
			return AddExp(new Reply(0), u, Int(form, "playerexp")).Add("gamecoin", u["gamecoin"]).Add("newrecord", record ? 1 : 0);
		}

		static string WeekKey(DateTime d)
		{
			return "week" + ISOWeek.GetYear(d) + "_" + ISOWeek.GetWeekOfYear(d);
		}

		static string SeasonKey(DateTime d) { return "season" + d.Year + "_" + ((d.Month - 1) / 3 + 1); }

		Reply NonStopEnd(Dictionary<string, string> u, Dictionary<string, string> form)
		{
			int point = Int(form, "point");
			bool record = false;
			foreach (string key in new[] { WeekKey(DateTime.Now), SeasonKey(DateTime.Now) })
				if (point > Int(u, key))
				{
					u[key] = point.ToString();
					record = true;
				}
			u["gamecoin"] = (Int(u, "gamecoin") + Int(form, "getcoin")).ToString();
			return AddExp(new Reply(0), u, Int(form, "playerexp")).Add("newrecord", record ? 1 : 0);
		}

		Reply Reward(Dictionary<string, string> u, Dictionary<string, string> form)
		{
			Reply r = new Reply(0);
			string[] fields = { "coin", "cash", "ticket", "petticket" };
			string[] balances = { "gamecoin", "mycash", "ticket", "mypetticket" };
			for (int i = 0; i < fields.Length; i++)
			{
				bool given = form.ContainsKey(fields[i]);
				if (given) u[balances[i]] = (Int(u, balances[i]) + Int(form, fields[i])).ToString();
				r.Add(fields[i], given ? Int(form, fields[i]).ToString() : "");
			}
			if (form.ContainsKey("exp")) AddExp(r.Add("exp", Int(form, "exp")), u, Int(form, "exp"));
			else r.Add("exp", "");
			return r;
		}

		/// <summary>One stamp a day: the day counts 1..28 and starts over.</summary>
		static Reply Attendance(Dictionary<string, string> u)
		{
			string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			bool stamp = !u.TryGetValue("attend_date", out string last) || last != today;
			if (stamp)
			{
				u["attend_day"] = (Int(u, "attend_day") % 28 + 1).ToString();
				u["attend_date"] = today;
			}
			return new Reply(0).Add("day", u["attend_day"]).Add("today", stamp ? 1 : 0);
		}

		/// <summary>Last week's NonStop top three get cash once: 300, 200, 100.</summary>
		Reply RankReward(Dictionary<string, string> u)
		{
			string lastWeek = WeekKey(DateTime.Now.AddDays(-7));
			Reply r = new Reply(0);
			List<Dictionary<string, string>> ranked = Ranked(lastWeek);
			int place = ranked.IndexOf(u);
			string claimed = "rankreward_" + lastWeek;
			if (place < 0 || place > 2 || u.ContainsKey(claimed)) return r.Add("cash", "").Add("mycash", u["mycash"]);
			int cash = 300 - place * 100;
			u[claimed] = "1";
			u["mycash"] = (Int(u, "mycash") + cash).ToString();
			return r.Add("cash", cash).Add("mycash", u["mycash"]);
		}

		List<Dictionary<string, string>> Ranked(string key)
		{
			return _store.Users.Where(x => Int(x, key) > 0).OrderByDescending(x => Int(x, key)).ThenBy(x => x["userid"], StringComparer.Ordinal).ToList();
		}

		/// <summary>A ranked player; the player's own entry ("userranking") has an empty nation when the store holds no country, the
		/// list rows a number.</summary>
		static string RankRow(string element, int rank, Dictionary<string, string> u, int point)
		{
			StringBuilder sb = new StringBuilder("<" + element + ">");
			sb.Append(Element("rank", rank)).Append(Element("pet", Int(u, "SelectedPetID"))).Append(Element("figure", Int(u, "SelectedFigureID")))
				.Append(Element("playerlv", u["level"])).Append(Element("nickname", u["nickname"])).Append(Element("point", point))
				.Append(Element("nation", element == "userranking" && !u.ContainsKey("SelectCountry") ? "" : (object)Int(u, "SelectCountry")))
				.Append(Element("devicetype", 0));
			return sb.Append("</" + element + ">").ToString();
		}

		static string Element(string name, object value)
		{
			return "<" + name + ">" + SecurityElement.Escape(Convert.ToString(value, CultureInfo.InvariantCulture)) + "</" + name + ">";
		}

		Reply Ranking(Dictionary<string, string> me, string key, string element)
		{
			List<Dictionary<string, string>> ranked = Ranked(key);
			StringBuilder sb = new StringBuilder("<rankdata>");
			int mine = ranked.IndexOf(me);
			if (mine >= 0) sb.Append(RankRow("userranking", mine + 1, me, Int(me, key)));
			for (int i = 0; i < ranked.Count && i < 50; i++) sb.Append(RankRow(element, i + 1, ranked[i], Int(ranked[i], key)));
			return new Reply(0).Raw(sb.Append("</rankdata>").ToString());
		}

		/// <summary>Each past week's best NonStop player, newest first, as weekN elements.</summary>
		Reply HallOfFame()
		{
			StringBuilder sb = new StringBuilder("<rankdata>");
			HashSet<string> weeks = new HashSet<string>();
			foreach (var u in _store.Users)
				foreach (string k in u.Keys)
					if (k.StartsWith("week")) weeks.Add(k);
			foreach (string week in weeks.OrderByDescending(w => int.Parse(w.Substring(4, w.IndexOf('_') - 4)) * 100 + int.Parse(w.Substring(w.IndexOf('_') + 1))))
			{
				var best = Ranked(week).FirstOrDefault();
				if (best == null) continue;
				string weekNumber = week.Substring(week.IndexOf('_') + 1);
				sb.Append("<week" + weekNumber + ">").Append(Element("nickname", best["nickname"])).Append(Element("nation", Int(best, "SelectCountry")))
					.Append(Element("devicetype", 0)).Append("</week" + weekNumber + ">");
			}
			return new Reply(0).Raw(sb.Append("</rankdata>").ToString());
		}
	}

	/// <summary>The users, one key/value map each, kept in a text file.</summary>
	sealed class Store
	{
		readonly string _file;
		readonly List<Dictionary<string, string>> _users = new List<Dictionary<string, string>>();
		readonly HashSet<string> _receipts = new HashSet<string>();

		public IEnumerable<Dictionary<string, string>> Users { get { return _users; } }

		public Store(string file)
		{
			_file = file;
			if (!File.Exists(file)) return;
			Dictionary<string, string> cur = null;
			foreach (string line in File.ReadAllLines(file))
			{
				if (line == "[user]") _users.Add(cur = new Dictionary<string, string>());
				else if (line.StartsWith("receipt\t")) _receipts.Add(line.Substring(8));
				else if (cur != null && line.Contains('\t')) cur[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
			}
		}

		public Dictionary<string, string> Find(string userid, string device)
		{
			if (!string.IsNullOrEmpty(userid)) return _users.FirstOrDefault(u => u["userid"] == userid);
			return _users.FirstOrDefault(u => u["deviceid"] == device);
		}

		public Dictionary<string, string> Create(string device, string nickname)
		{
			Dictionary<string, string> u = new Dictionary<string, string>
			{
				{ "userid", "U" + (_users.Count + 1).ToString("0000") }, { "deviceid", device ?? "" }, { "nickname", nickname },
				{ "level", "1" }, { "exp", "0" }, { "gamecoin", "5000" }, { "mycash", "0" }, { "mypetticket", "1" }, { "ticket", "5" }
			};
			_users.Add(u);
			Save();
			return u;
		}

		public bool ReceiptUsed(string token) { return _receipts.Contains(token); }

		public void UseReceipt(string token) { _receipts.Add(token); }

		public void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string r in _receipts) sb.Append("receipt\t").Append(r).Append('\n');
			foreach (var u in _users)
			{
				sb.Append("[user]\n");
				foreach (var kv in u) sb.Append(kv.Key).Append('\t').Append(kv.Value.Replace("\n", " ")).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file)));
			// Written aside, then moved over: a save cut off by the host's exit leaves the last whole file.
			File.WriteAllText(_file + ".new", sb.ToString());
			File.Move(_file + ".new", _file, true);
		}
	}
}
