// The servers' stand-in: every path the app calls on its own servers (registration API, scores API,
// auth service, service API, payment pages), answered from the seed and the store.
using System.Net;
using System.Text.Json;
using QRCoder;

namespace RALVONO.Servers;

// Bodies the app sends (only the fields read here; the rest of the app's JSON is ignored).
public class CategoryRef { public int CategoryId { get; set; } }
public class IndividualIn { public int EventId { get; set; } public int? EventCategoryId { get; set; } public CategoryRef EventCategory { get; set; } public string Box { get; set; } public int TShirtSize { get; set; } }
public class TeamIn : IndividualIn { public string TeamName { get; set; } public List<string> TeamMemberCellNumbers { get; set; } }
public class InviteRegIn { public int EventInvitationId { get; set; } public string Box { get; set; } public int TShirtSize { get; set; } }
public class IndividualPut { public int EventIndividualId { get; set; } public string Box { get; set; } public int TShirtSize { get; set; } }
public class UserIn { public string FirstName { get; set; } public string LastName { get; set; } public string Email { get; set; } public string PhoneNumber { get; set; } public int Gender { get; set; } public DateTime? DateOfBirth { get; set; } public string ProfileUrl { get; set; } public string UserProperties { get; set; } }
public class RegisterIn : UserIn { public string Username { get; set; } public string Password { get; set; } public string ConfirmPassword { get; set; } }
public class ResetIn { public string OTP { get; set; } public string Password { get; set; } }
public class PaymentIn { public int EventRegistrationId { get; set; } public decimal Amount { get; set; } }
public class ScoreIn { public int WODHeatEventRigistrationId { get; set; } public string ScoreReps { get; set; } public string ScoreTimeString { get; set; } public string TieBreakerScoreReps { get; set; } public string TieBreakerScoreTimeString { get; set; } public string JugdeUser { get; set; } }

public static class Endpoints
{
    public static void Map(WebApplication app, Store s)
    {
        IResult J(object o, int status = 200) => Results.Json(o, Store.Json, statusCode: status);
        IResult Msg(string m, int status = 400) => J(new { Message = m }, status);
        IResult Denied() => Msg("Authorization has been denied for this request.", 401);
        IResult Html(string title, string body, int status = 200) => Results.Content(
            $"<!DOCTYPE html><html><head><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>", "text/html", null, status);
        Account Me(HttpContext c)
        {
            var h = c.Request.Headers.Authorization.ToString();
            return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? s.AccountByToken(h[7..].Trim()) : null;
        }
        // Every handler runs under the store's lock; a handler that changed something calls s.Save().
        IResult Locked(Func<IResult> f) { lock (s.Lock) return f(); }
        IResult Authed(HttpContext c, Func<Account, IResult> f) { lock (s.Lock) { var a = Me(c); return a == null ? Denied() : f(a); } }

        object UserOut(Account a) => new { a.AccountId, a.FirstName, a.LastName, a.Email, a.PhoneNumber, a.Gender, a.DateOfBirth, a.ProfileUrl, a.UserProperties };

        object EventOut(SeedEvent e, Account a)
        {
            var reg = a == null ? null : s.RegistrationOf(a.AccountId, e.EventId);
            var invited = a != null && s.OpenInvitesFor(a).Any(i => s.Registration(i.EventRegistrationId)?.EventId == e.EventId);
            return new
            {
                e.EventId, e.Name, e.Description, e.Venue, e.Latitude, e.Longitude, e.StartDate, e.EndDate, e.EventImage, e.EventTerms,
                e.IndividualEvent, e.ChargeAmountIndividual, e.ChargeAmountTeam, e.EventCategories,
                EventRegistrationId = reg?.EventRegistrationId, IsRegistered = reg != null, IsInvited = invited,
            };
        }

        object RegOut(Registration r, string accountId)
        {
            var ev = s.Event(r.EventId);
            var members = s.Members(r.EventRegistrationId);
            int? place = s.Leaderboard(r.EventId).Where(x => x.Reg == r).Select(x => (int?)x.Place).FirstOrDefault();
            return new
            {
                r.EventRegistrationId, r.EventId, EventName = ev?.Name, ev?.StartDate, r.AccountId, r.Team, r.TeamName, r.CategoryName, r.Paid,
                Place = place, EventIndividual = members.FirstOrDefault(m => m.AccountId == accountId), EventIndividuals = members,
            };
        }

        List<object> RegsOf(string accountId) => s.Data.Registrations
            .Where(r => r.AccountId == accountId || s.Members(r.EventRegistrationId).Any(m => m.AccountId == accountId))
            .Select(r => RegOut(r, accountId)).ToList();

        object WodOut(Wod w) => new
        {
            w.WODId, w.Name, w.Description, w.EventCategoryId, EventCategoryName = s.CategoryOf(w.EventCategoryId)?.Name, w.ScoreType,
            w.ScoreTieBreakerType, w.IncludeTieBreaker, HasHeats = w.Heats.Count > 0, w.DateLimit, w.StartDate, w.EndDate, w.ScoringRules,
        };

        string DisplayName(Registration r) => r.Team ? r.TeamName
            : s.Members(r.EventRegistrationId).FirstOrDefault(m => m.AccountId == r.AccountId)?.FullName ?? s.AccountById(r.AccountId)?.FullName;

        object EntryOut(Entry e)
        {
            var w = s.Wod(e.WODId);
            var heat = w?.Heats.FirstOrDefault(h => h.WODHeatId == e.WODHeatId);
            var r = s.Registration(e.EventRegistrationId);
            return new
            {
                e.WODHeatEventRigistrationId, e.EventRegistrationId, e.WODHeatId, WodHeatName = heat?.Name, e.WODId, WodName = w?.Name,
                WodDescription = w?.Description, WodLink = (string)null, WodScoreType = w?.ScoreType ?? 0,
                EventRegistrationDisplayName = DisplayName(r), EventRegistrationIndividual = !r.Team, EventRegistrationTeam = r.Team, r.AccountId,
                e.ScoreTimeSeconds, ScoreTimeViewMinutes = e.ScoreTimeSeconds / 60, ScoreTimeViewSeconds = e.ScoreTimeSeconds % 60,
                e.ScoreTimeString, ScoreTimeDisplay = Mmss(e.ScoreTimeSeconds), e.ScoreReps,
                e.TieBreakerScoreTimeSeconds, e.TieBreakerScoreTimeString, TieBreakerScoreTimeDisplay = Mmss(e.TieBreakerScoreTimeSeconds),
                e.TieBreakerScoreReps, e.JugdeUser, e.JugdeUserId,
            };
        }

        object Result(Registration r) => new { r.EventRegistrationId, Success = true, Message = "Registration successful." };

        // ================= Registration API =================
        var api = app.MapGroup("/ralvono.api/api");

        // radius is accepted but cannot be applied: no device position reaches the server.
        api.MapGet("/Events/GetEvents", (HttpContext c, string searchTerm, string radius, string startDate, string endDate) => Locked(() =>
        {
            var me = Me(c);
            IEnumerable<SeedEvent> evs = s.Seed.Events.OrderBy(e => e.StartDate);
            if (!string.IsNullOrWhiteSpace(searchTerm))
                evs = evs.Where(e => (e.Name ?? "").Contains(searchTerm.Trim(), StringComparison.OrdinalIgnoreCase)
                                  || (e.Venue ?? "").Contains(searchTerm.Trim(), StringComparison.OrdinalIgnoreCase));
            if (DateTime.TryParse(startDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var from))
                evs = evs.Where(e => e.StartDate.HasValue && e.StartDate.Value.Date >= from.Date);
            if (DateTime.TryParse(endDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var to))
                evs = evs.Where(e => e.StartDate.HasValue && e.StartDate.Value.Date <= to.Date);
            return J(evs.Select(e => EventOut(e, me)).ToList());
        }));

        api.MapGet("/Events/GetEvent", (HttpContext c, int eventId) => Locked(() =>
            s.Event(eventId) is { } e ? J(EventOut(e, Me(c))) : Msg("Event not found.", 404)));

        api.MapGet("/registration/GetRegisteredEvents", (HttpContext c) => Authed(c, a => J(RegsOf(a.AccountId))));

        api.MapGet("/registration/GetRegistrations", (string accountId) => Locked(() => J(RegsOf(accountId ?? ""))));

        // An individual registration, or a team one (TeamIn) that also invites each number in TeamMemberCellNumbers.
        IResult Register(HttpContext c, IndividualIn m, TeamIn team) => Authed(c, a =>
        {
            var ev = s.Event(m.EventId);
            if (ev == null) return Msg("Event not found.");
            if (s.RegistrationOf(a.AccountId, ev.EventId) != null) return Msg("You are already registered for this event.");
            var cat = ev.EventCategories.FirstOrDefault(x => x.CategoryId == (m.EventCategoryId ?? m.EventCategory?.CategoryId));
            if (cat == null) return Msg("Please select a category of this event.");
            if (team != null && string.IsNullOrWhiteSpace(team.TeamName)) return Msg("Please enter a team name.");
            var reg = s.CreateRegistration(a, ev, cat, team != null, team?.TeamName.Trim(), m.Box, m.TShirtSize);
            foreach (var phone in (team?.TeamMemberCellNumbers ?? new()).Where(p => Store.Digits(p) != "").DistinctBy(Store.Digits))
                s.AddInvite(reg.EventRegistrationId, phone.Trim());
            s.Save();
            return J(Result(reg));
        });
        api.MapPost("/registration/PostIndividualRegistration", (HttpContext c, IndividualIn m) => Register(c, m, null));
        api.MapPost("/registration/PostTeamRegistration", (HttpContext c, TeamIn m) => Register(c, m, m));

        api.MapPost("/registration/PostInvitationRegistration", (HttpContext c, InviteRegIn m) => Authed(c, a =>
        {
            var inv = s.OpenInvitesFor(a).FirstOrDefault(i => i.EventInvitationId == m.EventInvitationId);
            var reg = inv == null ? null : s.Registration(inv.EventRegistrationId);
            if (reg == null) return Msg("This invitation is not open for your phone number.");
            if (s.RegistrationOf(a.AccountId, reg.EventId) != null) return Msg("You are already registered for this event.");
            var cat = s.CategoryOf(reg.CategoryId);
            var limit = cat == null ? 0 : cat.TeamMaleGenderLimit + cat.TeamFemaleGenderLimit;
            if (limit > 0 && s.Members(reg.EventRegistrationId).Count >= limit) return Msg("The team is full.");
            s.AddIndividual(reg, a, m.Box, m.TShirtSize);
            inv.Open = false;
            s.Save();
            return J(Result(reg));
        }));

        // No token: the app loads it as an image source. The code's text is what a judge's scan needs.
        api.MapGet("/registration/GetQRCode", (int eventRegistrationId) => Locked(() =>
        {
            var r = s.Registration(eventRegistrationId);
            if (r == null) return Msg("Registration not found.", 404);
            var text = JsonSerializer.Serialize(new { r.EventId, r.AccountId });
            using var gen = new QRCodeGenerator();
            using var data = gen.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q);
            return Results.File(new PngByteQRCode(data).GetGraphic(10), "image/png");
        }));

        api.MapPut("/Individual", (HttpContext c, IndividualPut m) => Authed(c, a =>
        {
            var ind = s.Data.Individuals.FirstOrDefault(i => i.EventIndividualId == m.EventIndividualId);
            if (ind == null || ind.AccountId != a.AccountId) return Msg("You can only edit your own registration.");
            ind.Box = m.Box;
            ind.TShirtSize = m.TShirtSize;
            s.Save();
            return J(ind);
        }));

        api.MapPost("/Invitation/SendInvite", (HttpContext c, int eventRegistrationId, string phoneNumber) => Authed(c, a =>
        {
            var r = s.Registration(eventRegistrationId);
            if (r == null || (r.AccountId != a.AccountId && s.Members(r.EventRegistrationId).All(m => m.AccountId != a.AccountId)))
                return Msg("You are not a member of this registration.");
            if (!r.Team) return Msg("Only a team registration can invite members.");
            if (Store.Digits(phoneNumber) == "") return Msg("Please enter a phone number.");
            if (s.Data.Invitations.Any(i => i.Open && i.EventRegistrationId == r.EventRegistrationId && Store.Digits(i.PhoneNumber) == Store.Digits(phoneNumber)))
                return Msg("An invite to this number is already open.");
            var inv = s.AddInvite(r.EventRegistrationId, phoneNumber.Trim());
            s.Save();
            return J(new { inv.EventInvitationId, inv.EventRegistrationId, r.TeamName, EventName = s.Event(r.EventId)?.Name });
        }));

        api.MapGet("/Invitation/GetInvites", (HttpContext c) => Authed(c, a => J(s.OpenInvitesFor(a).Select(i =>
        {
            var r = s.Registration(i.EventRegistrationId);
            return new { i.EventInvitationId, i.EventRegistrationId, r?.TeamName, EventName = r == null ? null : s.Event(r.EventId)?.Name };
        }).ToList())));

        api.MapGet("/Banner/GetRandomBanner", () =>
            J(s.Seed.Banners.Count == 0 ? null : s.Seed.Banners[Random.Shared.Next(s.Seed.Banners.Count)]));

        api.MapGet("/User/GetUserInformation", (HttpContext c, string accountId) => Locked(() =>
        {
            if (string.IsNullOrEmpty(accountId))
                return Me(c) is { } me ? J(UserOut(me)) : Denied();
            return s.AccountById(accountId) is { } a ? J(UserOut(a)) : Msg("User not found.", 404);
        }));

        api.MapPost("/User/SaveUserInformation", (HttpContext c, UserIn u) => Authed(c, a =>
        {
            if (!string.IsNullOrWhiteSpace(u.Email) && s.Data.Accounts.Any(o => o != a && string.Equals(o.Email, u.Email.Trim(), StringComparison.OrdinalIgnoreCase)))
                return Msg("This email address is already used by another account.");
            (a.FirstName, a.LastName, a.Email, a.PhoneNumber, a.Gender) = (u.FirstName, u.LastName, u.Email?.Trim(), u.PhoneNumber, u.Gender);
            (a.DateOfBirth, a.ProfileUrl, a.UserProperties) = (u.DateOfBirth, u.ProfileUrl, u.UserProperties);
            s.Save();
            return J(UserOut(a));
        }));

        // Answers where the picture is served, as Picture.data.url; the account keeps it once the profile is saved with it.
        api.MapPost("/User/UploadProfilePicture", (HttpContext c, [Microsoft.AspNetCore.Mvc.FromBody] byte[] picture) => Authed(c, a =>
        {
            if (ImageType(picture) == null) return Msg("Please choose a PNG or JPEG picture.");
            var p = new ProfilePicture { PictureId = s.NextId(s.Data.Pictures, x => x.PictureId), AccountId = a.AccountId, Content = picture };
            s.Data.Pictures.Add(p);
            s.Save();
            return J(new { data = new { url = $"{c.Request.Scheme}://{c.Request.Host}/ralvono.api/api/User/GetProfilePicture?pictureId={p.PictureId}" } });
        }));

        // No token: the app loads it as an image source.
        api.MapGet("/User/GetProfilePicture", (int pictureId) => Locked(() =>
            s.Data.Pictures.FirstOrDefault(x => x.PictureId == pictureId) is { } p ? Results.File(p.Content, ImageType(p.Content)) : Msg("Picture not found.", 404)));

        // The printed line stands in for the SMS that carries the code.
        api.MapPost("/User/ForgotPassword", (string phoneNumber) => Locked(() =>
        {
            var a = s.AccountByPhone(phoneNumber);
            if (a == null) return Msg("No account has this phone number.");
            string code;
            do code = System.Security.Cryptography.RandomNumberGenerator.GetInt32(10000, 100000).ToString();
            while (s.Data.Accounts.Any(o => o.ResetCode == code));
            a.ResetCode = code;
            s.Save();
            Console.WriteLine($"[sms] {a.PhoneNumber}: your reset code is {code}");
            return J(new { Message = "A reset code was sent to your phone." });
        }));

        api.MapPost("/User/ResetPassword", (ResetIn m) => Locked(() =>
        {
            var a = string.IsNullOrWhiteSpace(m.OTP) ? null : s.Data.Accounts.FirstOrDefault(o => o.ResetCode == m.OTP.Trim());
            if (a == null) return Msg("Invalid code.");
            if (string.IsNullOrEmpty(m.Password)) return Msg("Please enter a password.");
            a.PasswordHash = Store.Hash(m.Password);
            a.ResetCode = null;
            s.Save();
            return J(new { Message = "Your password was reset." });
        }));

        api.MapPost("/Payment/CreatePayment", (HttpContext c, PaymentIn m) => Authed(c, a =>
        {
            var r = s.Registration(m.EventRegistrationId);
            if (r == null || (r.AccountId != a.AccountId && s.Members(r.EventRegistrationId).All(x => x.AccountId != a.AccountId)))
                return Msg("Registration not found.");
            var p = new Payment
            {
                PaymentHistoryId = s.NextId(s.Data.Payments, x => x.PaymentHistoryId), EventRegistrationId = r.EventRegistrationId,
                RequestTrace = Guid.NewGuid().ToString(), PaymentReference = "RV" + Store.NewToken()[..16].ToUpperInvariant(), RequiredAmount = m.Amount,
            };
            s.Data.Payments.Add(p);
            s.Save();
            return J(new { p.PaymentHistoryId, p.RequestTrace, p.PaymentReference, p.RequiredAmount });
        }));

        // Billing's stand-in: the Pay link leads to the decline address unless a test marked the payment accepted.
        api.MapGet("/Payment/Checkout", (HttpContext c, string reference) => Locked(() =>
        {
            var p = s.Data.Payments.FirstOrDefault(x => x.PaymentReference == reference);
            if (p == null) return Html("Unknown payment", "", 400);
            var ev = s.Event(s.Registration(p.EventRegistrationId)?.EventId ?? 0);
            var link = $"{c.Request.Scheme}://{c.Request.Host}/ralvono.api/api/Payment/{(p.Accepted ? "LmsPaymentAccept" : "LmsaymentDecline")}?reference={WebUtility.UrlEncode(p.PaymentReference)}";
            return Html("Checkout", $"<p>Event: {WebUtility.HtmlEncode(ev?.Name)}</p><p>Amount: {p.RequiredAmount:0.00}</p><a href=\"{link}\">Pay</a>");
        }));

        api.MapGet("/Payment/LmsaymentDecline", (string reference) => Html("Payment declined", $"<p>Reference {WebUtility.HtmlEncode(reference)}</p>"));

        api.MapGet("/Payment/LmsPaymentAccept", (string reference) => Locked(() =>
            s.Data.Payments.Any(x => x.PaymentReference == reference && x.Accepted)
                ? Html("Payment accepted", $"<p>Reference {WebUtility.HtmlEncode(reference)}</p>")
                : Html("Payment not accepted", "", 400)));

        // ================= Scores API =================
        var scores = app.MapGroup("/scores-api/api");

        scores.MapGet("/Wod/GetUserWods", (HttpContext c, int eventId, string allWods, string accountId) => Locked(() =>
        {
            var ev = s.Event(eventId);
            if (ev == null) return J(new List<object>());
            if (bool.TryParse(allWods, out var all) && all) return J(ev.WODs.Select(WodOut).ToList());
            var id = string.IsNullOrEmpty(accountId) ? Me(c)?.AccountId : accountId;
            var reg = id == null ? null : s.RegistrationOf(id, eventId);
            return J(reg == null ? new List<object>() : ev.WODs.Where(w => w.EventCategoryId == reg.CategoryId).Select(WodOut).ToList());
        }));

        scores.MapGet("/Heat/GetWodHeats", (int wodId) => Locked(() =>
        {
            var w = s.Wod(wodId);
            if (w == null) return J(new List<object>());
            return J(w.Heats.OrderBy(h => h.DateTime).ThenBy(h => h.Number).Select(h =>
            {
                var entries = s.Data.Entries.Where(e => e.WODHeatId == h.WODHeatId).Select(EntryOut).ToList();
                return new { h.WODHeatId, h.Name, h.Number, h.DateTime, h.MaxMembers, AssignedMembers = entries.Count, WODId = w.WODId, WODName = w.Name, WODHeatEventRigistrations = entries };
            }).ToList());
        }));

        scores.MapGet("/Heat/GetUserWodRegistration", (HttpContext c, int wodId, string accountId) => Locked(() =>
        {
            var w = s.Wod(wodId);
            if (w == null) return Msg("Workout not found.");
            var id = string.IsNullOrEmpty(accountId) ? Me(c)?.AccountId : accountId;
            if (id == null) return Denied();
            var reg = s.RegistrationOf(id, s.EventOfWod(w).EventId);
            if (reg == null) return Msg("This athlete is not registered for this event.");
            var e = s.Data.Entries.FirstOrDefault(x => x.EventRegistrationId == reg.EventRegistrationId && x.WODId == wodId);
            if (e == null)
            {
                e = new Entry { WODHeatEventRigistrationId = s.NextId(s.Data.Entries, x => x.WODHeatEventRigistrationId), EventRegistrationId = reg.EventRegistrationId, WODId = wodId };
                s.Data.Entries.Add(e);
                s.Save();
            }
            return J(EntryOut(e));
        }));

        scores.MapGet("/Heat/GetRegistrationScores", (int eventRegistrationId) => Locked(() =>
            J(s.Data.Entries.Where(e => e.EventRegistrationId == eventRegistrationId).OrderBy(e => e.WODId).Select(EntryOut).ToList())));

        scores.MapGet("/Heat/GetLeaderboard", (int eventId) => Locked(() => J(s.Leaderboard(eventId).Select(x =>
        {
            var owner = s.AccountById(x.Reg.AccountId);
            var name = DisplayName(x.Reg) ?? "";
            var initials = x.Reg.Team || owner == null
                ? string.Concat(name.Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(2).Select(w => w[0]))
                : $"{owner.FirstName?.FirstOrDefault()}{owner.LastName?.FirstOrDefault()}".Trim('\0');
            return new { x.Reg.AccountId, x.Place, DisplayName = name, ImageUrl = owner?.ProfileUrl, Initials = initials.ToUpperInvariant(), Score = $"{x.Points} pts" };
        }).ToList())));

        scores.MapPost("/Heat/UpdateHeatRegistrationScore", (HttpContext c, ScoreIn m) => Authed(c, a =>
        {
            var e = s.Data.Entries.FirstOrDefault(x => x.WODHeatEventRigistrationId == m.WODHeatEventRigistrationId);
            var w = e == null ? null : s.Wod(e.WODId);
            if (w == null) return Msg("Score entry not found.");
            if (w.ScoringRules == 4) return Msg("Workout score entry is closed.");
            if (w.ScoringRules is 0 or 3) return Msg("Scoring only available to admin.");
            if (!TryMmss(m.ScoreTimeString, out var time) || !TryMmss(m.TieBreakerScoreTimeString, out var tbTime)) return Msg("Invalid time.");
            (e.ScoreReps, e.ScoreTimeString, e.ScoreTimeSeconds) = (m.ScoreReps, m.ScoreTimeString, time);
            (e.TieBreakerScoreReps, e.TieBreakerScoreTimeString, e.TieBreakerScoreTimeSeconds) = (m.TieBreakerScoreReps, m.TieBreakerScoreTimeString, tbTime);
            (e.JugdeUser, e.JugdeUserId) = (m.JugdeUser, a.AccountId);
            s.Save();
            return J(EntryOut(e));
        }));

        // ================= Auth service =================
        app.MapPost("/AuthService/api/accounts/register", (RegisterIn m) => Locked(() =>
        {
            if (new[] { m.Username, m.Password, m.FirstName, m.LastName, m.PhoneNumber }.Any(string.IsNullOrWhiteSpace))
                return Msg("Please fill in all required fields.");
            if (m.Password != m.ConfirmPassword) return Msg("The password and confirmation password do not match.");
            if (s.Data.Accounts.Any(a => string.Equals(a.Username, m.Username.Trim(), StringComparison.OrdinalIgnoreCase)))
                return Msg($"Name {m.Username.Trim()} is already taken.");
            if (s.AccountByPhone(m.PhoneNumber) != null) return Msg("This phone number is already registered.");
            s.Data.Accounts.Add(new Account
            {
                AccountId = Guid.NewGuid().ToString(), Username = m.Username.Trim(), PasswordHash = Store.Hash(m.Password),
                FirstName = m.FirstName.Trim(), LastName = m.LastName.Trim(), PhoneNumber = m.PhoneNumber.Trim(), Email = m.Email?.Trim(),
                Gender = m.Gender, DateOfBirth = m.DateOfBirth, ProfileUrl = m.ProfileUrl,
            });
            s.Save();
            return Results.Ok();
        }));

        // Tokens do not run out here; the app counts expires_in from its own sign-in time.
        app.MapPost("/AuthService/token", async (HttpContext c) =>
        {
            var f = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
            string user = f?["username"], pass = f?["password"], grant = f?["grant_type"];
            if (grant != "password") return J(new { error = "unsupported_grant_type" }, 400);
            lock (s.Lock)
            {
                var a = s.Data.Accounts.FirstOrDefault(x => string.Equals(x.Username, user?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (a == null || a.PasswordHash != Store.Hash(pass))
                    return J(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, 400);
                var token = Store.NewToken();
                s.Data.Tokens[token] = a.AccountId;
                s.Save();
                // 1209600 seconds is 14 days (14 × 86400).
                return J(new { access_token = token, token_type = "bearer", expires_in = 1209600 });
            }
        });

        // ================= Service API =================
        app.MapGet("/api/Events/GetPushNotifications", (int eventId) =>
            J(s.Seed.Notifications.Where(n => n.EventId == eventId).OrderByDescending(n => n.DateSent).ToList()));
    }

    static string ImageType(byte[] b) =>
        b is [0x89, (byte)'P', (byte)'N', (byte)'G', ..] ? "image/png" : b is [0xFF, 0xD8, 0xFF, ..] ? "image/jpeg" : null;

    static string Mmss(int seconds) => seconds > 0 ? $"{seconds / 60:D2}:{seconds % 60:D2}" : "";

    /// <summary>"MMSS" (or "MM:SS") to seconds; empty is no time. Example: "0509" gives 309.</summary>
    static bool TryMmss(string text, out int seconds)
    {
        seconds = 0;
        var d = (text ?? "").Replace(":", "").Trim();
        if (d.Length == 0) return true;
        if (!d.All(char.IsDigit)) return false;
        d = d.PadLeft(4, '0');
        int min = int.Parse(d[..^2]), sec = int.Parse(d[^2..]);
        if (sec > 59) return false;
        seconds = min * 60 + sec;
        return true;
    }
}
