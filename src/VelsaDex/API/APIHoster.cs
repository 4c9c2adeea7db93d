/*
 * Hosts a self-contained OWIN Web API that serves live and historical call-center and agent
 * statistics as JSON. Start builds the request pipeline in a fixed order: CORS, API-key
 * authentication against the static key, a per-IP licensing gate, then Web API routing and
 * Swagger. Live actions read the current snapshot from the shared static StatsSource, while
 * historical actions query Database. Most actions catch exceptions and report them as an "Error"
 * property instead of throwing. APIKey and StatsSource are static and shared by every controller
 * instance, so they need to be assigned before requests arrive.
 */
using Microsoft.Owin.Cors;
using Microsoft.Owin.Hosting;
using Microsoft.Owin.Security.ApiKey;
using Microsoft.Owin.Security.ApiKey.Contexts;
using Newtonsoft.Json.Linq;
using Owin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;

namespace VelsaDex.API
{
    public class APIHoster
    {
        /// <summary>
        /// Empty means no key has been set. In that state ValidateIdentity accepts no key at all,
        /// so every [Authorize] action is refused.
        /// </summary>
        static string _APIKey = "";

        /// <summary>
        /// Each controller reads this on every request through its own StatsSource property, so
        /// assigning it later changes what every subsequent live request sees.
        /// </summary>
        public static StatsSource StatsSource { get; set; }
        /// <summary>
        /// Write-only, so the key cannot be read back through this class.
        /// </summary>
        public static string APIKey { set { _APIKey = value; } }
        public static int Port = 9000;
        /// <summary>
        /// Reflects the outcome of the most recent Start call only.
        /// </summary>
        public static bool APIStarted = false;

        // Configures and starts the self-hosted Web API.
        public static bool Start(int apiPort)
        {
            // Port is stored before hosting is attempted, so it holds the last requested value
            // even when Start returns false.
            Port = apiPort;
            string baseAddress = $"http://*:{Port}/";
            // Start OWIN host 
            IDisposable host;
            try
            {
                // WebApp.Start builds the pipeline from this callback. Middleware runs per request
                // in the order it is added here.
                host = WebApp.Start(baseAddress, (appBuilder) =>
                {
                    // CORS middleware to accept CORS requests
                    appBuilder.UseCors(CorsOptions.AllowAll);
                    // Configure Web API for self-host. 
                    HttpConfiguration config = new HttpConfiguration();
                    // Actions are chosen by name from the URL, for example
                    // api/Historical/GetAgent?AgentId=7&atDateTime=... The optional id segment is
                    // unused by these actions, so their parameters bind from the query string.
                    config.Routes.MapHttpRoute(
                        name: "DefaultApi",
                        routeTemplate: "api/{controller}/{action}/{id}",
                        defaults: new { id = RouteParameter.Optional }
                    );

                    // This is added before Web API so that the identity it validates already
                    // exists when [Authorize] is checked. The key is read from the request header
                    // named apiKey.
                    appBuilder.UseApiKeyAuthentication(new Microsoft.Owin.Security.ApiKey.ApiKeyAuthenticationOptions()
                    {
                        Header = "apiKey",
                        HeaderKey = string.Empty,

                        Provider = new Microsoft.Owin.Security.ApiKey.ApiKeyAuthenticationProvider()
                        {
                            // validate context
                            OnValidateIdentity = ValidateIdentity,

                        }
                    });

                    // Runs before Web API, so a client IP without a license gets 403 and never
                    // reaches a controller.
                    appBuilder.Use(typeof(IpLicensingRestrictor));
                    appBuilder.UseWebApi(config);

                    SwaggerConfig.Register(config);
                });
            } catch (Exception)
            {
                // The exception is discarded, so a hosting failure is visible only through the
                // false return and APIStarted.
                APIStarted = false;
                return false;
            }
            APIStarted = true;
            return true;
        }
        private static async Task ValidateIdentity(ApiKeyValidateIdentityContext context)
        {
            // Only an exact, case-sensitive match against a non-empty key validates. Otherwise the
            // context is left unvalidated, the request stays anonymous, and [Authorize] refuses
            // it.
            if (_APIKey != "" && context.ApiKey == _APIKey)
            {
               context.Validate();
            }

        }



    }

    /// <summary>
    /// Serves stored history from Database: point-in-time call-center and agent records, hourly
    /// differences, call lists, and per-hour series built from those differences.
    /// </summary>
    public class HistoricalController : ApiController
    {
        /// <summary>
        /// One static logger shared by all requests. It writes under the user's local application
        /// data folder.
        /// </summary>
        static NamedLogger _APILogger = new NamedLogger("APIHistoricalController", System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\GalnotecWallboard\Logs");

        StatsSource StatsSource { get { return APIHoster.StatsSource; } }

        [Authorize]
        public JObject GetCallCenter(string CallCenterId, DateTime atDateTime)
        {
            // Only this action logs, once before the query and once with the full serialized
            // result.
            _APILogger.Log($"GetCallCenter {CallCenterId} {atDateTime.ToString()}");
            JObject res = new JObject();
            try
            {
                // If the query throws, res is still the empty object created above, so the caller
                // receives just {"Error": message}.
                res = Database.GetCallCenter(CallCenterId, atDateTime);
            } catch (Exception e)
            {
                res.Add(new JProperty("Error", e.Message));
            }
            _APILogger.Log($"GetCallCenter {CallCenterId} {atDateTime.ToString()} result = {res.ToString()}");

            return res;
        }

        [Authorize]
        public JObject GetCallCenterHourlyDifference(string CallCenterId, DateTime atDateTime)
        {
            JObject res = new JObject();
            try
            {
                // Same pattern as GetCallCenter but without logging. A failure returns an object
                // whose only property is Error.
                res = Database.GetCallCenterDifference(CallCenterId, atDateTime);
            }
            catch (Exception e)
            {
                res.Add(new JProperty("Error", e.Message));
            }
            return res;
        }

        [Authorize]
        public JObject GetAgent(string AgentId, DateTime atDateTime)
        {
            JObject res = new JObject();
            try
            {
                res = Database.GetAgent(AgentId, atDateTime);
            }
            catch (Exception e)
            {
                res.Add(new JProperty("Error", e.Message));
            }
            return res;
        }

        [Authorize]
        public JObject GetAgentHourlyDifference(string AgentId, DateTime atDateTime)
        {
            JObject res = new JObject();
            try
            {
                res = Database.GetAgentHourlyDifference(AgentId, atDateTime);
            }
            catch (Exception e)
            {
                res.Add(new JProperty("Error", e.Message));
            }
            return res;
        }

        [Authorize]
        public JArray GetCalls(DateTime dtFrom, DateTime dtTo, string CallCenterId, string CallState)
        {
            JArray res = new JArray();
            try
            {
                // On failure the result is an array holding one error object, so the return type
                // stays an array either way.
                res = Database.GetCalls(dtFrom, dtTo, CallCenterId, CallState);
            }
            catch (Exception e)
            {
                res.Add(new JObject(new JProperty("Error", e.Message)));
            }
            return res;
        }

        [Authorize]
        public JArray GetCallCenterHourlyStats(string CallCenterIds, DateTime Date, int StartHour=0, int EndHour=23)
        {
            JArray res = new JArray();
            try
            {
                // Ids are split on commas and skipped if blank after trimming, but they are used
                // untrimmed. For example, "4,,7" queries two call centers, and "4, 7" queries "4"
                // and " 7".
                string[] grps = CallCenterIds.Split(',');
                // A past day runs to EndHour; today stops at the current hour.
                for (int hour=StartHour; hour <= Math.Min( Date.Date < DateTime.Today ? 23 : DateTime.Now.Hour, EndHour); hour++)
                {
                    // For today at 14:35 with the default hours, the loop covers hours 0 to 14,
                    // giving 15 entries. A past date with EndHour 10 covers 0 to 10. A future date
                    // also stops at the current hour. Each timestamp is the top of its hour.
                    DateTime dt = new DateTime(Date.Year, Date.Month, Date.Day, hour, 0, 0);
                    JObject entry = new JObject();
                    entry["Hour"] = hour;
                    entry["Date"] = dt;
                    JArray cArray = new JArray();
                    // Set as soon as any call center's difference for this hour comes back with no
                    // values.
                    bool allBlank = false;

                    foreach (string CallCenterId in grps)
                    {
                        if (CallCenterId.Trim() != "")
                        {
                            JObject callCenter = new JObject();
                            callCenter["CallCenterId"] = CallCenterId;
                            // Hour 0 never queries the database. It uses the blank template with
                            // its CallCenterID set to the requested id, and it can never set
                            // allBlank.
                            if (hour==0)
                            {
                                callCenter["CallCenterStats"] = Database.GetBlankCallCenter();
                                callCenter["CallCenterStats"]["CallCenterID"] = CallCenterId;
                            } else
                            {
                                JObject hourly = Database.GetCallCenterDifference(CallCenterId, dt);
                                callCenter["CallCenterStats"] = hourly;
                                if (!hourly.HasValues)
                                    allBlank = true;

                            }
                            cArray.Add(callCenter);
                        }
                    }
                    // If any one call center lacked data, every call center in this hour gets an
                    // empty stats object. As a result, an hour is either filled for all requested
                    // centers or empty for all of them.
                    if (allBlank)
                    {
                        foreach(var entityAdded in cArray)
                        {
                            entityAdded["CallCenterStats"] = new JObject();
                        }
                    }
                    entry["CallCenters"] = cArray;
                    res.Add(entry);
                }
            }
            catch (Exception e)
            {
                // An exception stops the loop. Hours already added are kept, and the error object
                // is appended after them, so callers may get partial data followed by an Error
                // element.
                res.Add(new JObject(new JProperty("Error", e.Message)));
            }
            return res;
        }

        [Authorize]
        public JArray GetAgentHourlyStats(string AgentIds, DateTime Date, int StartHour = 0, int EndHour = 23)
        {
            JArray res = new JArray();
            try
            {
                // Uses the same hour range and comma handling as GetCallCenterHourlyStats. Here,
                // though, hour 0 is queried like any other hour, and an empty result is kept for
                // that agent alone.
                string[] agents = AgentIds.Split(',');
                // A past day runs to EndHour; today stops at the current hour.
                for (int hour = StartHour; hour <= Math.Min(Date.Date < DateTime.Today ? 23 : DateTime.Now.Hour, EndHour); hour++)
                {
                    DateTime dt = new DateTime(Date.Year, Date.Month, Date.Day, hour, 0, 0);
                    JObject entry = new JObject();
                    entry["Hour"] = hour;
                    entry["Date"] = dt;
                    JArray agentEntries = new JArray();
                    foreach (string AgentId in agents)
                    {
                        if (AgentId.Trim() != "")
                        {
                            JObject agentEntry = new JObject();
                            agentEntry["AgentId"] = AgentId;
                            JObject hourly = Database.GetAgentHourlyDifference(AgentId, dt);
                            agentEntry["AgentStats"] = hourly;
                            agentEntries.Add(agentEntry);
                        }
                    }
                    entry["Agents"] = agentEntries;
                    res.Add(entry);
                }
            }
            catch (Exception e)
            {
                res.Add(new JObject(new JProperty("Error", e.Message)));
            }
            return res;
        }
    }

    /// <summary>
    /// OWIN middleware that lets a request through only if its client IP already holds, or can now
    /// obtain, an API license.
    /// </summary>
    public class IpLicensingRestrictor: Microsoft.Owin.OwinMiddleware
    {
        public IpLicensingRestrictor(Microsoft.Owin.OwinMiddleware next) : base(next) { }

        public override async Task Invoke(Microsoft.Owin.IOwinContext context)
        {
            // here we have to validate the IP AddressPresent
            // means whether the client machine is authenticated to invoke the APIs
            if (System.Diagnostics.Debugger.IsAttached)
            {
                    await Next.Invoke(context);
            }
            // The remote address comes from the OWIN environment, and each distinct address string
            // counts as a separate licensed client.
            string ipAddress = (string)context.Request.Environment["server.RemoteIpAddress"];
            // An IP already in the registered list skips the license request entirely.
            APIUser aUser = Licensing.RegisteredAPIUsers.Find(x => x.IpAddress == ipAddress);
            if (aUser == null)
            {
                string Res = "";
                // Need new license. 
                bool LicRes = Licensing.InitialiseLicenceCheck(Licensing.GetSerial(), $"{Licensing.UPN}-{ipAddress}", "API", Branding.PartnerId, out Res);
                if (LicRes)
                {
                    aUser = new APIUser();
                    aUser.dtRegistered = DateTime.Now;
                    aUser.IpAddress = ipAddress;
                    Licensing.RegisteredAPIUsers.Add(aUser);
                    Licensing.SaveAPISessions();
                }
            }
            // aUser is null here only when licensing failed. The pipeline ends with 403 and a
            // plain-text body, and Next is not called.
            if (aUser == null)
            {
                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                context.Response.Write("No more client API Licenses Available");
                return;
            }
            // Usage counters are updated on the shared in-memory APIUser entry and are not saved
            // at this point.
            aUser.dtLastUsed = DateTime.Now;
            aUser.Requests ++;
            await Next.Invoke(context);
        }
    }

    /// <summary>
    /// Serves the in-memory snapshot from StatsSource. Each action makes its own CurrentStats call,
    /// so one request's data comes from a single snapshot.
    /// </summary>
    public class LiveController : ApiController
    {
        StatsSource StatsSource { get { return APIHoster.StatsSource; } }

        [Authorize]
        public JArray GetCallCenters()
        {
            JArray res = new JArray();
                // This action has no try/catch, so an exception from CurrentStats reaches Web API
                // itself rather than becoming an Error property.
                WallboardStats stats = StatsSource.CurrentStats();
                foreach (Group g in stats.Groups)
                {
                    JObject aCC = new JObject();
                    aCC.Add(new JProperty("Name", g.Name));
                    aCC.Add(new JProperty("CallCenterId", g.GroupId));
                    res.Add(aCC);
                }
            return res;
        }

        [Authorize]
        public JArray GetAgents()
        {
            JArray res = new JArray();
            WallboardStats stats = StatsSource.CurrentStats();
            foreach (Group g in stats.Groups)
            {
                foreach (Agent a in g.Agents)
                {
                    // Duplicates are found by comparing serialized JSON text. An agent in several
                    // groups is listed once, but the same UserId with a different Name is listed
                    // twice. Each check scans the whole result built so far.
                    JObject agentEntry = new JObject();
                    agentEntry.Add(new JProperty("Name", a.Name));
                    agentEntry.Add(new JProperty("UserId", a.UserId));
                    // No duplicates.
                    if (res.FirstOrDefault(j => j.ToString().Equals(agentEntry.ToString())) == null)
                        res.Add(agentEntry);
                }
            }
            return res;
        }

        [Authorize]
        public JObject GetCallCenter(string CallCenterId)
        {
            JObject res = new JObject();
            try
            {
                WallboardStats stats = StatsSource.CurrentStats();
                // Lookup is by exact GroupId, and only the first matching group is used.
                Group theCC = stats.Groups.Find(x => x.GroupId == CallCenterId);
                if (theCC != null)
                {
                    // The group is serialized whole. Then Calls, Agents and StatDescriptions are
                    // dropped and replaced by per-state agent counts, keeping the response small.
                    res = (JObject)JToken.FromObject(theCC);
                    res.Remove("Calls");
                    res.Remove("Agents");
                    res["AgentsWrapup"] = theCC.AgentsWrapUp.Count();
                    res["AgentsAvailable"] = theCC.AgentsAvailable.Count();
                    res["AgentsOnCall"] = theCC.AgentsOnCall.Count();
                    res["AgentsUnavailable"] = theCC.AgentsUnavailable.Count();
                    res["AgentsWrapUp"] = theCC.AgentsWrapUp.Count();
                    res["AgentsSignedout"] = theCC.AgentsSignedout.Count();
                    res.Remove("StatDescriptions");
                } else
                    res.Add(new JProperty("Error", "Invalid CallCenterId"));
            }
            catch (Exception e)
            {
                // The Error property is added to whatever res holds at that point, which may be
                // the partly built group object.
                res.Add(new JProperty("Error", e.Message));
            }
            return res;
        }



        [Authorize]
        public JArray GetCallCenterAgentsStats(string CallCenterId)
        {
            JArray res = new JArray();
            try
            {
                WallboardStats stats = StatsSource.CurrentStats();
                Group theCC = stats.Groups.Find(x => x.GroupId == CallCenterId);
                if (theCC != null)
                {
                    // Unlike GetCallCenterAgents, this returns every serialized property of each
                    // agent.
                    res = JArray.FromObject(theCC.Agents);
         
                }
                else
                    res.Add(new JObject(new JProperty("Error", "Invalid CallCenterId")));
            }
            catch (Exception e)
            {
                res.Add(new JObject(new JProperty("Error", e.Message)));
            }
            return res;
        }

        [Authorize]
        public JArray GetCallCenterAgents(string CallCenterId)
        {
            JArray res = new JArray();
            try
            {
                WallboardStats stats = StatsSource.CurrentStats();
                Group theCC = stats.Groups.Find(x => x.GroupId == CallCenterId);
                if (theCC != null)
                {
                    // Only Name and UserId are returned per agent, and no de-duplication is
                    // applied within the group.
                    foreach (Agent a in theCC.Agents)
                    {
                        JObject agentEntry = new JObject();
                        agentEntry.Add(new JProperty("Name", a.Name));
                        agentEntry.Add(new JProperty("UserId", a.UserId));
                        res.Add(agentEntry);
                    }
                }
                else
                    res.Add(new JObject(new JProperty("Error", "Invalid CallCenterId")));
            }
            catch (Exception e)
            {
                res.Add(new JObject(new JProperty("Error", e.Message)));
            }
            return res;
        }

        [Authorize]
        public JArray GetCallCenterCalls(string CallCenterId)
        {
            JArray res = new JArray();
            try
            {
                WallboardStats stats = StatsSource.CurrentStats();
                Group theCC = stats.Groups.Find(x => x.GroupId == CallCenterId);
                if (theCC != null)
                {
                    // The group's current calls are serialized as they are, with no fields
                    // removed.
                    res = JArray.FromObject(theCC.Calls);

                }
                else
                    res.Add(new JObject(new JProperty("Error", "Invalid CallCenterId")));
            }
            catch (Exception e)
            {
                res.Add(new JObject(new JProperty("Error", e.Message)));
            }
            return res;
        }

        [Authorize]
        public string GetCallCenterHTMLStat(string CallCenterId, string StatName)
        {
            // The result is plain text, so errors come back as the exception message or an
            // "Invalid Group" string rather than a JSON Error property.
            string res = "";
            try
            {
                WallboardStats stats = StatsSource.CurrentStats();
                Group theCC = stats.Groups.Find(x => x.GroupId == CallCenterId);
                if (theCC != null)
                {
                    res = HTMLGeneratorCustomHTML.GetCallCentreVariableRaw(StatName, theCC);
                } else
                {
                    res = $"Invalid Group: {CallCenterId}";
                }
            }
            catch (Exception e)
            {
                res = e.Message;
            }
            return res;
        }

        [Authorize]
        public string GetAgentHTMLStat(string AgentId, string StatName)
        {
            string res = "";
            try
            {
                WallboardStats stats = StatsSource.CurrentStats();
                Agent theAgent = null;
                // Groups are searched in order, and the first group containing the UserId wins.
                // Copies of the agent in later groups are ignored.
                foreach (Group g in stats.Groups)
                {
                    // test each group if agent not found yet.
                    theAgent = g.Agents.Find(x => x.UserId == AgentId);
                    if (theAgent != null)
                    {
                        break; // break out of loop
                    }
                }
                if (theAgent != null)
                {
                    res = HTMLGeneratorCustomHTML.GetAgentVariable(StatName, theAgent);
                } else
                {
                    res = $"Invalid Agent: {AgentId}";
                }
            }
            catch (Exception e)
            {
                res = e.Message;
            }
            return res;
        }


    }
}
