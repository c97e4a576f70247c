// The servers' stand-in: the seed (events, categories, WODs, heats, notifications, banners) and the
// store (accounts, tokens, registrations, invites, scores, payments, reset codes, profile pictures)
// that stand in for the app's own servers' databases.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RALVONO.Servers;

public class Category
{
    public int CategoryId { get; set; }
    public int EventId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int Gender { get; set; }
    public int AgeMinimum { get; set; }
    public int AgeMaximum { get; set; }
    public int TeamMaleGenderLimit { get; set; }
    public int TeamFemaleGenderLimit { get; set; }
    public int CategoryType { get; set; }
}

public class Heat
{
    public int WODHeatId { get; set; }
    public string Name { get; set; }
    public int Number { get; set; }
    public DateTimeOffset? DateTime { get; set; }
    public int MaxMembers { get; set; }
}

public class Wod
{
    public int WODId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int EventCategoryId { get; set; }
    public int ScoreType { get; set; }            // 0 Time, 1 Reps
    public int ScoreTieBreakerType { get; set; }
    public bool IncludeTieBreaker { get; set; }
    public bool DateLimit { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int ScoringRules { get; set; }         // 0 AdminOnly, 1 AppJudge, 2 SelfScore, 3 JudgeAdmin, 4 Closed
    public List<Heat> Heats { get; set; } = new();
}

public class SeedEvent
{
    public int EventId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Venue { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public byte[] EventImage { get; set; }
    public string EventTerms { get; set; }
    public bool IndividualEvent { get; set; }
    public decimal ChargeAmountIndividual { get; set; }
    public decimal ChargeAmountTeam { get; set; }
    public List<Category> EventCategories { get; set; } = new();
    public List<Wod> WODs { get; set; } = new();
}

public class Notification
{
    public int NotificationId { get; set; }
    public int EventId { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public DateTime DateSent { get; set; }
}

public class Banner
{
    public int BannerId { get; set; }
    public string AdName { get; set; }
    public string BannerPath { get; set; }
    public string Link { get; set; }
}

public class Seed
{
    public List<SeedEvent> Events { get; set; } = new();
    public List<Notification> Notifications { get; set; } = new();
    public List<Banner> Banners { get; set; } = new();
}

public class Account
{
    public string AccountId { get; set; }
    public string Username { get; set; }
    public string PasswordHash { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public int Gender { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string ProfileUrl { get; set; }
    public string UserProperties { get; set; }
    public string ResetCode { get; set; }
    [JsonIgnore] public string FullName => $"{FirstName} {LastName}".Trim();
}

public class Registration
{
    public int EventRegistrationId { get; set; }
    public int EventId { get; set; }
    public string AccountId { get; set; }
    public bool Team { get; set; }
    public string TeamName { get; set; }
    public int CategoryId { get; set; }
    public string CategoryName { get; set; }
    public bool Paid { get; set; }
}

public class Individual
{
    public int EventIndividualId { get; set; }
    public int EventRegistrationId { get; set; }
    public string AccountId { get; set; }
    public string FullName { get; set; }
    public string Box { get; set; }
    public int TShirtSize { get; set; }
}

public class Invitation
{
    public int EventInvitationId { get; set; }
    public int EventRegistrationId { get; set; }
    public string PhoneNumber { get; set; }
    public bool Open { get; set; }
}

public class Entry
{
    public int WODHeatEventRigistrationId { get; set; }
    public int EventRegistrationId { get; set; }
    public int WODId { get; set; }
    public int? WODHeatId { get; set; }
    public int ScoreTimeSeconds { get; set; }
    public string ScoreTimeString { get; set; }
    public string ScoreReps { get; set; }
    public int TieBreakerScoreTimeSeconds { get; set; }
    public string TieBreakerScoreTimeString { get; set; }
    public string TieBreakerScoreReps { get; set; }
    public string JugdeUser { get; set; }
    public string JugdeUserId { get; set; }
}

public class Payment
{
    public int PaymentHistoryId { get; set; }
    public int EventRegistrationId { get; set; }
    public string RequestTrace { get; set; }
    public string PaymentReference { get; set; }
    public decimal RequiredAmount { get; set; }
    public bool Accepted { get; set; }
}

public class ProfilePicture
{
    public int PictureId { get; set; }
    public string AccountId { get; set; }
    public byte[] Content { get; set; }
}

/// <summary>What is kept across restarts with --store.</summary>
public class StoreData
{
    public List<Account> Accounts { get; set; } = new();
    public Dictionary<string, string> Tokens { get; set; } = new();
    public List<Registration> Registrations { get; set; } = new();
    public List<Individual> Individuals { get; set; } = new();
    public List<Invitation> Invitations { get; set; } = new();
    public List<Entry> Entries { get; set; } = new();
    public List<Payment> Payments { get; set; } = new();
    public List<ProfilePicture> Pictures { get; set; } = new();
}

/// <summary>The in-memory store. Every handler runs under Lock; Save writes the file when one is given.</summary>
public class Store
{
    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = null,
        PropertyNameCaseInsensitive = true,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    public readonly object Lock = new();
    public Seed Seed { get; }
    public StoreData Data { get; }
    private readonly string _path;

    public Store(string seedPath, string storePath)
    {
        Seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), Json);
        foreach (var e in Seed.Events)
            foreach (var c in e.EventCategories) c.EventId = e.EventId;
        _path = storePath;
        Data = storePath != null && File.Exists(storePath)
            ? JsonSerializer.Deserialize<StoreData>(File.ReadAllText(storePath), Json)
            : new StoreData();
    }

    public void Save()
    {
        if (_path == null) return;
        var tmp = _path + ".tmp";
        File.WriteAllText(tmp, JsonSerializer.Serialize(Data, new JsonSerializerOptions(Json) { WriteIndented = true }));
        File.Move(tmp, _path, true);
    }

    // ---- for a test's own call only (nothing over HTTP reaches these) ----

    /// <summary>Marks the payment accepted and its registration paid (billing's stand-in always answers unpaid otherwise).</summary>
    public void MarkPaymentAccepted(string reference)
    {
        lock (Lock)
        {
            var p = Data.Payments.FirstOrDefault(x => x.PaymentReference == reference)
                    ?? throw new ArgumentException("Unknown payment reference " + reference);
            p.Accepted = true;
            var r = Data.Registrations.FirstOrDefault(x => x.EventRegistrationId == p.EventRegistrationId);
            if (r != null) r.Paid = true;
            Save();
        }
    }

    /// <summary>The code last printed for that phone number, or null.</summary>
    public string LastResetCode(string phoneNumber)
    {
        lock (Lock) return AccountByPhone(phoneNumber)?.ResetCode;
    }

    // ---- look-ups ----

    public static string Digits(string phone) => new string((phone ?? "").Where(char.IsDigit).ToArray());

    public static string Hash(string password) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));

    public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

    public Account AccountById(string id) => Data.Accounts.FirstOrDefault(a => a.AccountId == id);

    public Account AccountByPhone(string phone)
    {
        var d = Digits(phone);
        return d.Length == 0 ? null : Data.Accounts.FirstOrDefault(a => Digits(a.PhoneNumber) == d);
    }

    public Account AccountByToken(string token) =>
        token != null && Data.Tokens.TryGetValue(token, out var id) ? AccountById(id) : null;

    public SeedEvent Event(int id) => Seed.Events.FirstOrDefault(e => e.EventId == id);

    public Wod Wod(int id) => Seed.Events.SelectMany(e => e.WODs).FirstOrDefault(w => w.WODId == id);

    public SeedEvent EventOfWod(Wod w) => Seed.Events.First(e => e.WODs.Contains(w));

    public Category CategoryOf(int categoryId) =>
        Seed.Events.SelectMany(e => e.EventCategories).FirstOrDefault(c => c.CategoryId == categoryId);

    public Registration Registration(int id) => Data.Registrations.FirstOrDefault(r => r.EventRegistrationId == id);

    public List<Individual> Members(int regId) => Data.Individuals.Where(i => i.EventRegistrationId == regId).ToList();

    /// <summary>The registration of the event that the account belongs to, as owner or team member.</summary>
    public Registration RegistrationOf(string accountId, int eventId) =>
        Data.Registrations.FirstOrDefault(r => r.EventId == eventId &&
            (r.AccountId == accountId || Data.Individuals.Any(i => i.EventRegistrationId == r.EventRegistrationId && i.AccountId == accountId)));

    public List<Invitation> OpenInvitesFor(Account a) =>
        Data.Invitations.Where(i => i.Open && Digits(i.PhoneNumber) != "" && Digits(i.PhoneNumber) == Digits(a.PhoneNumber)).ToList();

    public int NextId<T>(List<T> list, Func<T, int> id) => list.Count == 0 ? 1 : list.Max(id) + 1;

    // ---- changes ----

    /// <summary>Creates a registration with its owner's entry, and places it in the first heat with room of each WOD of its category.</summary>
    public Registration CreateRegistration(Account a, SeedEvent ev, Category cat, bool team, string teamName, string box, int tshirt)
    {
        var reg = new Registration
        {
            EventRegistrationId = NextId(Data.Registrations, r => r.EventRegistrationId), EventId = ev.EventId,
            AccountId = a.AccountId, Team = team, TeamName = team ? teamName : null, CategoryId = cat.CategoryId, CategoryName = cat.Name,
        };
        Data.Registrations.Add(reg);
        AddIndividual(reg, a, box, tshirt);
        foreach (var w in ev.WODs.Where(w => w.EventCategoryId == cat.CategoryId && w.Heats.Count > 0))
        {
            var heat = w.Heats.OrderBy(h => h.DateTime).ThenBy(h => h.Number)
                .FirstOrDefault(h => Data.Entries.Count(x => x.WODHeatId == h.WODHeatId) < h.MaxMembers);
            if (heat != null)
                Data.Entries.Add(new Entry { WODHeatEventRigistrationId = NextId(Data.Entries, x => x.WODHeatEventRigistrationId), EventRegistrationId = reg.EventRegistrationId, WODId = w.WODId, WODHeatId = heat.WODHeatId });
        }
        return reg;
    }

    public Individual AddIndividual(Registration reg, Account a, string box, int tshirt)
    {
        var ind = new Individual
        {
            EventIndividualId = NextId(Data.Individuals, i => i.EventIndividualId), EventRegistrationId = reg.EventRegistrationId,
            AccountId = a.AccountId, FullName = a.FullName, Box = box, TShirtSize = tshirt,
        };
        Data.Individuals.Add(ind);
        return ind;
    }

    public Invitation AddInvite(int regId, string phone)
    {
        var inv = new Invitation { EventInvitationId = NextId(Data.Invitations, i => i.EventInvitationId), EventRegistrationId = regId, PhoneNumber = phone, Open = true };
        Data.Invitations.Add(inv);
        return inv;
    }

    // ---- scores ----

    static bool Scored(Wod w, Entry e) => w.ScoreType == 1
        ? int.TryParse(e.ScoreReps, out var reps) && reps > 0
        : e.ScoreTimeSeconds > 0;

    /// <summary>
    /// Per WOD the scored entries are ranked (reps high to low, time low to high; equal scores share a
    /// place) and a registration gets its place as points; a WOD of its category it has no score in
    /// counts (scored entries in that WOD + 1). Registrations with at least one score are listed by
    /// total points ascending, equal totals sharing a place.
    /// </summary>
    public List<(Registration Reg, int Points, int Place)> Leaderboard(int eventId)
    {
        var ev = Event(eventId);
        if (ev == null) return new();
        var places = new Dictionary<(int Wod, int Reg), int>();
        var scoredCount = new Dictionary<int, int>();
        foreach (var w in ev.WODs)
        {
            var scored = Data.Entries.Where(e => e.WODId == w.WODId && Scored(w, e)).ToList();
            Func<Entry, double> key = w.ScoreType == 1 ? e => -int.Parse(e.ScoreReps) : e => e.ScoreTimeSeconds;
            scoredCount[w.WODId] = scored.Count;
            foreach (var e in scored)
                places[(w.WODId, e.EventRegistrationId)] = 1 + scored.Count(o => key(o) < key(e));
        }
        var rows = Data.Registrations.Where(r => r.EventId == eventId && places.Keys.Any(k => k.Reg == r.EventRegistrationId))
            .Select(r => (Reg: r, Points: ev.WODs.Where(w => w.EventCategoryId == r.CategoryId || places.ContainsKey((w.WODId, r.EventRegistrationId)))
                .Sum(w => places.TryGetValue((w.WODId, r.EventRegistrationId), out var p) ? p : scoredCount[w.WODId] + 1)))
            .OrderBy(x => x.Points).ThenBy(x => x.Reg.EventRegistrationId).ToList();
        return rows.Select(x => (x.Reg, x.Points, 1 + rows.Count(o => o.Points < x.Points))).ToList();
    }
}
