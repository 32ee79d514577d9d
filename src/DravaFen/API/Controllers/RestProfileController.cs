/*
 * Forwards each profile route to the profile service and returns its result. GET / gives the
 * current profile, GET /saved the saved list, POST /saved/{name} saves under a name, POST /{id}
 * applies by number and DELETE / stops.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;
using DravaFen.Features.Profiles;

namespace DravaFen.API.Controllers
{
    /// <summary>
    /// The profile API under /api/profile: one route for each job of the profile service.
    /// </summary>
    public class RestProfileController : WebApiController
    {
        private readonly ProfileService profileService;

        public RestProfileController(ProfileService profileService)
        {
            this.profileService = profileService;
        }

        [Route(HttpVerbs.Get, "/")]
        public Profile GetProfile() => profileService.GetProfile();

        [Route(HttpVerbs.Get, "/saved")]
        public IEnumerable<Profile> GetSavedProfiles() => profileService.Profiles;

        [Route(HttpVerbs.Post, "/saved/{name}")]
        public Profile SaveProfile(string name) => profileService.Save(name);

        /// <summary>
        /// The id in the path must parse as an int for this route to be called.
        /// </summary>
        [Route(HttpVerbs.Post, "/{id}")]
        public Task ApplyProfile(int id) => profileService.ApplyAsync(id);

        [Route(HttpVerbs.Delete, "/")]
        public Task StopProfile() => profileService.StopAsync();
    }
}
