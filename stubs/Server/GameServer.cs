// Plain stand-in for the game's server (not a defect): answers MsgHandle's commands in-process through the WWW route.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Stubs
{
    /// <summary>
    /// One record per token, made on "enter". Every reply is JSON text in the shape its ack reads,
    /// or {"error": "..."} when the request can't be served.
    /// </summary>
    public class GameServer
    {
        private const string HostName = "game-preview.example";
        private const int LastChapter = 25;
        private const int AdTickets = 5;          // tickets a "price" (rewarded ad) gives
        private const int DropType = 1;           // dropAry entries: [DropType, DropTicketId, amount]
        private const int DropTicketId = 1;

        public class Player
        {
            public int Chapter = 1;
            public int State;
            public int Ticket;
            public long LastRecover;
            public int MaxAnswer = -1;
            public int Point;
            public int Pointed;
            public int AdvPrice;
            public int AnswerPrice;
            public int IsNew = 1;
            public long Day;
            public Dictionary<string, Dictionary<string, int>> PlotChoice = new Dictionary<string, Dictionary<string, int>>();
        }

        private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        private JSONObject baseData;

        public void Register()
        {
            Host.Route(HostName, Handle);
        }

        /// <summary>The live record of a token, or null; the host may read and set it.</summary>
        public Player Record(string token)
        {
            Player p;
            players.TryGetValue(token ?? "", out p);
            return p;
        }

        private byte[] Handle(Uri uri, Dictionary<string, string> form)
        {
            string reply;
            try
            {
                reply = Reply(Query(uri), form ?? new Dictionary<string, string>());
            }
            catch (IOException e)
            {
                // basedata_n6.json missing or without a needed row
                reply = Error(e.Message);
            }
            return Encoding.UTF8.GetBytes(reply);
        }

        private string Reply(Dictionary<string, string> query, Dictionary<string, string> form)
        {
            string token;
            string cmd;
            query.TryGetValue("token", out token);
            query.TryGetValue("cmd", out cmd);
            if (string.IsNullOrEmpty(token))
            {
                return Error("no token");
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Player p;
            players.TryGetValue(token, out p);
            if (cmd == "enter")
            {
                if (p == null)
                {
                    p = new Player();
                    p.Ticket = Base(104);
                    p.LastRecover = now;
                    p.Day = now / 86400;
                    players[token] = p;
                }
                else
                {
                    p.IsNew = 0;
                }
            }
            if (p == null)
            {
                return Error("unknown token");
            }
            NewDay(p, now);
            Recover(p, now);

            int id;
            int num;
            switch (cmd)
            {
                case "enter":
                    return Whole(p);
                case "keepLive":
                    return Obj("propose", Propose(p));
                case "passChapter":
                    p.State = 1;
                    return Obj("propose", Propose(p));
                case "unlockChapter":
                    if (p.State != 1)
                    {
                        return Error("chapter not finished");
                    }
                    if (p.Chapter >= LastChapter)
                    {
                        return Error("last chapter");
                    }
                    p.Chapter++;
                    p.State = 0;
                    if (p.Point > 0)
                    {
                        p.Point--;
                    }
                    return Obj("propose", Propose(p), "flagObj", Flag(p));
                case "watchAgain":
                    if (!Int(form, "id", out id) || id < 1 || id > p.Chapter)
                    {
                        return Error("chapter not reached");
                    }
                    return Obj("propose", Propose(p), "flagObj", Flag(p));
                case "plotChoose":
                    if (!Int(form, "id", out id) || !Int(form, "idx", out num) || num < 0 || num > 1)
                    {
                        return Error("bad choice");
                    }
                    Count(p, id, num.ToString());
                    return Obj("plotChoice", Choices(p));
                case "getAnswer":
                    return Obj("propose", Propose(p), "flagObj", Flag(p));
                case "reportAnswer":
                    if (!Int(form, "num", out num))
                    {
                        return Error("bad num");
                    }
                    p.MaxAnswer = Math.Max(p.MaxAnswer, num);
                    return Obj("propose", Propose(p));
                case "answerPrice":
                    if (!Int(form, "num", out num))
                    {
                        return Error("bad num");
                    }
                    if (p.AnswerPrice >= Base(108))
                    {
                        return Error("no love-test rewards left today");
                    }
                    num = Math.Max(1, num);
                    p.Ticket += num;
                    p.AnswerPrice++;
                    return Obj("propose", Propose(p), "flagObj", Flag(p), "dropAry", Drop(num));
                case "price":
                    string type;
                    if (!form.TryGetValue("type", out type) || type != "2")
                    {
                        return Error("bad price type");
                    }
                    if (p.AdvPrice >= Base(101))
                    {
                        return Error("no ad rewards left today");
                    }
                    p.Ticket += AdTickets;
                    p.AdvPrice++;
                    return Obj("propose", Propose(p), "flagObj", Flag(p), "dropAry", Drop(AdTickets));
                case "plotOver":
                    if (!Int(form, "id", out id))
                    {
                        return Error("bad id");
                    }
                    Count(p, id, "over");
                    return Obj("propose", Propose(p), "flagObj", Flag(p), "plotChoice", Choices(p));
                case "addPoint":
                case "addPointNew":
                    p.Point++;
                    if (cmd == "addPointNew")
                    {
                        p.Pointed = 1;
                    }
                    return Obj("propose", Propose(p), "flagObj", Flag(p), "plotChoice", Choices(p));
                case "getShareVideo":
                    return Obj("shareVideo", Obj(
                        "1", Obj("name", Quote("share_1")),
                        "2", Obj("name", Quote("share_2")),
                        "3", Obj("name", Quote("share_3"))));
                default:
                    return Error("unknown cmd");
            }
        }

        // Daily counters (ad rewards, love-test rewards) start again each UTC day.
        private static void NewDay(Player p, long now)
        {
            if (now / 86400 != p.Day)
            {
                p.Day = now / 86400;
                p.AdvPrice = 0;
                p.AnswerPrice = 0;
            }
        }

        // Below the cap (104), tickets grow by 106 for every full 105 seconds since lastRecover.
        private void Recover(Player p, long now)
        {
            int cap = Base(104);
            int period = Base(105);
            int amount = Base(106);
            if (p.Ticket >= cap)
            {
                p.LastRecover = now;
                return;
            }
            long periods = period > 0 ? (now - p.LastRecover) / period : 0;
            if (periods <= 0)
            {
                return;
            }
            p.Ticket = (int)Math.Min(cap, p.Ticket + periods * amount);
            p.LastRecover = p.Ticket >= cap ? now : p.LastRecover + periods * period;
        }

        private static void Count(Player p, int plotId, string key)
        {
            Dictionary<string, int> entry;
            if (!p.PlotChoice.TryGetValue(plotId.ToString(), out entry))
            {
                entry = new Dictionary<string, int>();
                p.PlotChoice[plotId.ToString()] = entry;
            }
            int n;
            entry.TryGetValue(key, out n);
            entry[key] = n + 1;
        }

        private int Base(int id)
        {
            if (baseData == null)
            {
                string path = Application.dataPath + "/Resources/config/basedata_n6.json";
                baseData = new JSONObject(File.ReadAllText(path));
            }
            JSONObject row = baseData.GetField(id.ToString());
            if (row == null || row.GetField("value") == null)
            {
                throw new InvalidDataException("basedata_n6.json has no value for " + id);
            }
            return (int)row.GetField("value").n;
        }

        private static Dictionary<string, string> Query(Uri uri)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string pair in uri.Query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    result[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            }
            return result;
        }

        private static bool Int(Dictionary<string, string> form, string key, out int value)
        {
            string text;
            value = 0;
            return form.TryGetValue(key, out text) && int.TryParse(text, out value);
        }

        // ---- reply text ----

        private static string Whole(Player p)
        {
            return Obj("propose", Propose(p), "flagObj", Flag(p), "plotChoice", Choices(p), "isNew", p.IsNew.ToString());
        }

        private static string Propose(Player p)
        {
            return Obj("chapter", p.Chapter.ToString(), "state", p.State.ToString(), "ticket", p.Ticket.ToString(),
                "lastRecover", p.LastRecover.ToString(), "maxAnswer", p.MaxAnswer.ToString());
        }

        private static string Flag(Player p)
        {
            return Obj("point", p.Point.ToString(), "pointed", p.Pointed.ToString(),
                "advPrice", p.AdvPrice.ToString(), "answerPrice", p.AnswerPrice.ToString());
        }

        // Each plot lists only the counters it has, always in the order "0", "1", "over".
        private static string Choices(Player p)
        {
            List<string> plots = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, int>> plot in p.PlotChoice)
            {
                List<string> counts = new List<string>();
                foreach (string key in new[] { "0", "1", "over" })
                {
                    int n;
                    if (plot.Value.TryGetValue(key, out n))
                    {
                        counts.Add(key);
                        counts.Add(n.ToString());
                    }
                }
                plots.Add(plot.Key);
                plots.Add(Obj(counts.ToArray()));
            }
            return Obj(plots.ToArray());
        }

        private static string Drop(int amount)
        {
            return "[[" + DropType + "," + DropTicketId + "," + amount + "]]";
        }

        private static string Error(string message)
        {
            return Obj("error", Quote(message));
        }

        // Pairs of key and JSON value text.
        private static string Obj(params string[] keyValues)
        {
            List<string> fields = new List<string>();
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                fields.Add(Quote(keyValues[i]) + ":" + keyValues[i + 1]);
            }
            return "{" + string.Join(",", fields) + "}";
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
