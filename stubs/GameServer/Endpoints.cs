// Stand-in for the game's HTTP server (*.php endpoints): the answers, in the text DBControlManager and its callers read. Not the real server.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public static class Endpoints
    {
        const string Ok = "9487";
        static readonly Random Rng = new Random();

        public static string Handle(State s, string name, NameValueCollection f, DateTime now)
        {
            string code = f["code"] ?? "";
            switch (name)
            {
                case "save.php": return Save(s, code, f["password"] ?? "", f["name"] ?? "", f["data"], now);
                case "load.php": return Load(s, code, f["password"] ?? "");
                case "getBossInfo.php": return BossCall(s, code, now, BossInfo);
                case "adWatch.php": return BossCall(s, code, now, AdWatch);
                case "attackBoss.php": return BossCall(s, code, now, (st, a, t) => Attack(st, a, t, f["damage"]));
                case "getRank.php": return BossCall(s, code, now, Rank);
                case "receive.php": return BossCall(s, code, now, Receive);
                case "iap.php": return TeamUnlock(s, code, f["quest"]);
                case "getMail.php": return MailCall(s, f, a => GetMail(a, now));
                case "checkMail.php": return CheckMail(s, code, f["password"] ?? "");
                case "readMail.php": return MailCall(s, f, a => OnMail(a, f["id"], m => Read(m)));
                case "deleteMail.php": return MailCall(s, f, a => OnMail(a, f["id"], m => Delete(a, m)));
                case "receiveMail.php": return MailCall(s, f, a => OnMail(a, f["id"], m => Claim(m)));
                case "mail.php": return f["code"] == null ? Send(s, f["sender"] ?? "", f, now) : MailCall(s, f, a => Send(s, a.Shown, f, now));
                case "getbundlefolder.php": return ""; // no bundles hosted: an empty "@" list
            }
            return null;
        }

        // save.php: code "0" makes an account and answers its new 6-character code; otherwise bind/upload/rename.
        static string Save(State s, string code, string pwd, string name, string data, DateTime now)
        {
            if (code == "0")
            {
                const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                string fresh;
                do fresh = new string(Enumerable.Range(0, 6).Select(_ => chars[Rng.Next(chars.Length)]).ToArray());
                while (s.Find(fresh) != null);
                s.Accounts.Add(new Account { Code = fresh, Time = now });
                return fresh;
            }
            Account a = s.Find(code);
            if (code == "" || a == null) return "1";
            if (pwd == "" || (a.Password != "" && a.Password != pwd)) return "2";
            if (name != "" && s.Accounts.Any(o => o != a && o.Name == name)) return "4";
            a.Password = pwd;
            a.Name = name;
            if (data != null) a.Data = data;
            a.Time = now;
            return Ok;
        }

        // load.php: the save JSON as uploaded; an unknown code, a wrong password or no upload yet answers "1".
        static string Load(State s, string code, string pwd)
        {
            Account a = s.Find(code);
            if (a == null || a.Password == "" || a.Password != pwd || a.Data == "") return "1";
            return a.Data;
        }

        static string BossCall(State s, string code, DateTime now, Func<State, Account, DateTime, string> act)
        {
            if (code == "" || code == "0") return "1";
            Account a = s.Find(code);
            return a == null ? "2" : act(s, a, now);
        }

        static List<KeyValuePair<string, long>> Ranking(Boss b) =>
            b.Damage.OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal).ToList();

        static int RankOf(Boss b, string code) => Ranking(b).FindIndex(p => p.Key == code) + 1;

        // Score points by rank, the tiers UI034_WorldBossBonusList shows (ScoreBones).
        static int Score(int rank) =>
            rank == 1 ? 10 : rank < 1 ? 0 : rank <= 3 ? 8 : rank <= 10 ? 6 : rank <= 20 ? 5 : rank <= 30 ? 4 :
            rank <= 100 ? 3 : rank <= 200 ? 2 : rank <= 1000 ? 1 : 0;

        static Boss Pending(State s, Account a, DateTime now) =>
            s.Bosses.OrderByDescending(b => b.Index).FirstOrDefault(b => b.Finished(now) && b.Damage.ContainsKey(a.Code)
                && !b.Received.Contains(a.Code) && Score(RankOf(b, a.Code)) > 0);

        static int Clamp(long v) => (int)Math.Clamp(v, int.MinValue, int.MaxValue);

        static string ToJson(object o) => JsonSerializer.Serialize(o, State.Json);

        // getBossInfo.php: WorldBossVo. bossTime = seconds left (after the end: minus seconds since it ended).
        static string BossInfo(State s, Account a, DateTime now)
        {
            Boss b = s.CurrentBoss(now);
            Boss p = Pending(s, a, now);
            b.Damage.TryGetValue(a.Code, out long dmg);
            b.Cooldown.TryGetValue(a.Code, out DateTime until);
            var rank = Ranking(b).Take(100).Select(r => new { name = s.Find(r.Key)?.Shown ?? r.Key, damage = Clamp(r.Value) });
            double left = (b.End - now).TotalSeconds;
            return ToJson(new
            {
                bossId = b.Id, bossMap = b.Map, bossTime = (int)(left > 0 ? Math.Ceiling(left) : Math.Floor(left)),
                bossRank = b.Rank, bossLv = b.Lv, bossMaxHp = b.MaxHp, bossHp = Clamp(b.Hp), bossAtk = b.Atk,
                bossBattleHp = Clamp(Math.Max(0, Math.Min(b.Hp, b.BattleHpMax))), bossBattleHpMax = b.BattleHpMax,
                bossCondition = b.Condition, rank,
                playerNotReceive = p == null ? 0 : Score(RankOf(p, a.Code)),
                playerRankRecord = p == null ? 0 : RankOf(p, a.Code),
                playerBossRecord = p == null ? 0 : p.Id,
                playerBossRank = p == null ? 0 : p.Rank,
                playerRank = RankOf(b, a.Code), playerDamage = Clamp(dmg),
                playerTime = until > now ? (int)Math.Ceiling((until - now).TotalSeconds) : 0,
            });
        }

        // adWatch.php: a watched ad ends the wait before the next attack; tries are counted per boss.
        static string AdWatch(State s, Account a, DateTime now)
        {
            Boss b = s.CurrentBoss(now);
            b.Ads[a.Code] = b.Ads.GetValueOrDefault(a.Code) + 1;
            b.Cooldown.Remove(a.Code);
            return Ok;
        }

        // attackBoss.php: 3 boss dead, 4 time over, 5 damage limit reached, 6 still waiting (watch an ad).
        static string Attack(State s, Account a, DateTime now, string damage)
        {
            Boss b = s.CurrentBoss(now);
            if (b.Hp <= 0) return "3";
            if (now >= b.End) return "4";
            long dmg = b.Damage.GetValueOrDefault(a.Code);
            if (dmg / b.BattleHpMax >= Settings.DamageLimitBattles) return "5";
            if (b.Cooldown.TryGetValue(a.Code, out DateTime until) && until > now) return "6";
            long.TryParse(damage, out long hit);
            hit = Math.Max(0, hit);
            b.Damage[a.Code] = dmg + hit;
            b.Hp -= hit;
            b.Cooldown[a.Code] = now.AddSeconds(Settings.AttackCooldownSeconds);
            return Ok;
        }

        // getRank.php: WorldRankVo; integral = score points summed over every boss (the running one by its current rank).
        static string Rank(State s, Account a, DateTime now)
        {
            s.CurrentBoss(now);
            var points = s.Accounts.Select(o => new { o.Code, name = o.Shown, integral = s.Bosses.Sum(b => Score(RankOf(b, o.Code))) })
                .Where(o => o.integral > 0).OrderByDescending(o => o.integral).ThenBy(o => o.Code, StringComparer.Ordinal).ToList();
            int mine = points.FindIndex(o => o.Code == a.Code);
            return ToJson(new
            {
                rank = points.Take(100).Select(o => new { o.name, o.integral }),
                playerRank = mine + 1,
                playerIntegral = mine < 0 ? 0 : points[mine].integral,
            });
        }

        // receive.php: marks the newest finished boss's reward as taken ("3": nothing to take; the game reads no code here).
        static string Receive(State s, Account a, DateTime now)
        {
            Boss p = Pending(s, a, now);
            if (p == null) return "3";
            p.Received.Add(a.Code);
            return Ok;
        }

        // iap.php (team unlock check; the game never calls it): E01 no code, E02 no quest, E03 unknown account.
        static string TeamUnlock(State s, string code, string quest)
        {
            if (code == "" || code == "0") return "E01";
            if (!int.TryParse(quest, out int q) || q <= 0) return "E02";
            Account a = s.Find(code);
            if (a == null) return "E03";
            if (!a.Unlocks.Contains(q)) a.Unlocks.Add(q);
            return q.ToString();
        }

        // Mail calls: 1 no code, 2 code not 6 long, 3 password not 4 long, 4 no such account/password.
        static string MailCall(State s, NameValueCollection f, Func<Account, string> act)
        {
            string code = f["code"] ?? "", pwd = f["password"] ?? "";
            if (code == "") return "1";
            if (code.Length != 6) return "2";
            if (pwd.Length != 4) return "3";
            Account a = s.Find(code);
            return a == null || a.Password != pwd ? "4" : act(a);
        }

        // checkMail.php: the number of unread mails; "0" (none, or no valid account) gives the empty mailbox.
        static string CheckMail(State s, string code, string pwd)
        {
            Account a = s.Find(code);
            if (a == null || a.Password == "" || a.Password != pwd) return "0";
            return a.Mail.Count(m => m.State == "1" || m.State == "3").ToString();
        }

        static int DaysLeft(Mail m, DateTime now) => (int)Math.Ceiling((m.SendTime.AddDays(Settings.MailKeepDays) - now).TotalDays);

        // getMail.php: ReturnVo {"mail":[MailVo...]}, newest first; mails older than MailKeepDays are dropped.
        static string GetMail(Account a, DateTime now)
        {
            a.Mail.RemoveAll(m => DaysLeft(m, now) <= 0);
            return ToJson(new
            {
                mail = a.Mail.OrderByDescending(m => m.Id).Select(m => new
                {
                    id = m.Id.ToString(), sender = m.Sender, title = m.Title, content = m.Content,
                    sendTime = m.SendTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss"), deleteTime = DaysLeft(m, now),
                    item = m.Items, state = m.State,
                }),
            });
        }

        static string OnMail(Account a, string id, Func<Mail, string> act)
        {
            Mail m = a.Mail.Find(x => x.Id.ToString() == id);
            return m == null ? "5" : act(m);
        }

        // States: 1 unread, 2 read, 3 unread with items, 4 read with items, 5 items taken.
        static string Read(Mail m)
        {
            if (m.State == "1") m.State = "2";
            else if (m.State == "3") m.State = "4";
            return Ok;
        }

        // deleteMail.php: only read mails without items left to take ("6" otherwise).
        static string Delete(Account a, Mail m)
        {
            if (m.State != "2" && m.State != "5") return "6";
            a.Mail.Remove(m);
            return Ok;
        }

        static string Claim(Mail m)
        {
            if (m.State != "3" && m.State != "4") return "6";
            m.State = "5";
            return Ok;
        }

        // mail.php: addressee is a name or a code; an optional "item" field (JSON array of ItemVo) attaches items.
        // A post without a code is the operator's (gift) mail, signed with its "sender" field.
        static string Send(State s, string from, NameValueCollection f, DateTime now)
        {
            string to = f["addressee"] ?? "";
            Account a = s.Accounts.Find(o => o.Name != "" && o.Name == to) ?? s.Find(to.ToUpperInvariant());
            if (to == "" || a == null) return "5";
            var items = string.IsNullOrEmpty(f["item"]) ? new List<Item>() : JsonSerializer.Deserialize<List<Item>>(f["item"], State.Json);
            a.Mail.Add(new Mail
            {
                Id = s.NextMailId++, Sender = from, Title = f["title"] ?? "", Content = f["content"] ?? "",
                SendTime = now, Items = items, State = items.Count > 0 ? "3" : "1",
            });
            return Ok;
        }
    }
}
