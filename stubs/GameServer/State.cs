// Stand-in for the game's HTTP server (*.php endpoints): the state it keeps and its settings. Not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    // Seed values for each world boss, chosen to fit the game's tables (monster 10002, map 6001);
    // the environment variables GAME_BOSS_HP and GAME_BOSS_SECONDS set its HP and fight length.
    public static class Settings
    {
        public const uint BossId = 10002;
        public const uint BossMap = 6001;
        public const int BossRank = 1;          // grade 1..9 (UI003_Battle: soul stones per kill)
        public const int BossLv = 10;
        public static int BossMaxHp => Env("GAME_BOSS_HP", 100000);
        public const int BossAtk = 100;
        public const int BattleHpMax = 5000;    // the boss's HP in one battle
        public const int BossCondition = 99;    // team attribute required; 99 = any
        public static int FightSeconds => Env("GAME_BOSS_SECONDS", 23 * 3600);
        public const int RestSeconds = 3600;    // the game counts one hour down after the fight ends
        public const int AttackCooldownSeconds = 3600;
        public const int DamageLimitBattles = 100; // playerDamage / bossBattleHpMax >= 100 refuses
        public const int MailKeepDays = 30;

        static int Env(string name, int value) => int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : value;
    }

    public class Item
    {
        public string Category = "";
        public string TargetID = "";
        public int Amount, Lv, Exp, Skill, Breakthrough, Plus;
    }

    public class Mail
    {
        public int Id;
        public string Sender = "", Title = "", Content = "", State = "1";
        public DateTime SendTime;
        public List<Item> Items = new List<Item>();
    }

    public class Account
    {
        public string Code = "", Password = "", Name = "", Data = "";
        public DateTime Time;
        public List<int> Unlocks = new List<int>();
        public List<Mail> Mail = new List<Mail>();
        public string Shown => Name != "" ? Name : Code;
    }

    public class Boss
    {
        public long Index;
        public uint Id, Map;
        public int Rank, Lv, MaxHp, Atk, BattleHpMax, Condition;
        public long Hp;
        public DateTime Start, End;
        public Dictionary<string, long> Damage = new Dictionary<string, long>();
        public Dictionary<string, DateTime> Cooldown = new Dictionary<string, DateTime>();
        public Dictionary<string, int> Ads = new Dictionary<string, int>();
        public List<string> Received = new List<string>();

        public bool Finished(DateTime now) => Hp <= 0 || now >= End;
    }

    public class State
    {
        public DateTime Epoch = DateTime.UtcNow;
        public int NextMailId = 1;
        public List<Account> Accounts = new List<Account>();
        public List<Boss> Bosses = new List<Boss>();

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static State Load(string file)
        {
            if (file == null || !File.Exists(file))
                return new State();
            return JsonSerializer.Deserialize<State>(File.ReadAllText(file), Json) ?? new State();
        }

        public void Save(string file)
        {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(this, Json));
        }

        public Account Find(string code) => Accounts.Find(a => a.Code == code);

        // The boss of the period the clock is in; periods of fight + rest follow each other from Epoch.
        public Boss CurrentBoss(DateTime now)
        {
            long period = Settings.FightSeconds + Settings.RestSeconds;
            long index = Math.Max(0, (long)(now - Epoch).TotalSeconds / period);
            Boss boss = Bosses.Find(b => b.Index == index);
            if (boss == null)
            {
                DateTime start = Epoch.AddSeconds(index * period);
                boss = new Boss
                {
                    Index = index, Id = Settings.BossId, Map = Settings.BossMap, Rank = Settings.BossRank, Lv = Settings.BossLv,
                    MaxHp = Settings.BossMaxHp, Hp = Settings.BossMaxHp, Atk = Settings.BossAtk, BattleHpMax = Settings.BattleHpMax,
                    Condition = Settings.BossCondition, Start = start, End = start.AddSeconds(Settings.FightSeconds),
                };
                Bosses.Add(boss);
            }
            return boss;
        }
    }
}
