// Stand-in for the game's leaderboard server: not rebuilt. The host registers Handle with the
// web-request stand-in; it keeps each player's submitted level in memory and answers the ranked
// list, best first, as JSON. No sockets.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public class Server
    {
        private Dictionary<string, int> levels = new Dictionary<string, int>();

        /// <summary>Form: uid, and level when submitting. Reply: [{"name", "level"}] best first.</summary>
        public string Handle(Dictionary<string, string> form)
        {
            string level;
            if (form.TryGetValue("level", out level))
            {
                levels[form["uid"]] = int.Parse(level);
            }
            return JsonSerializer.Serialize(levels.OrderByDescending(p => p.Value)
                .Select(p => new Dictionary<string, object> { { "name", p.Key }, { "level", p.Value } }));
        }
    }
}
