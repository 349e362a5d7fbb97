/*
 * Group profile that adds settable members keyed by int, achievements, rank points, profile text
 * and applying and searching flags to the base GroupProfile.
 */
using System.Collections.Generic;
using mercApp.models;
using mercApp.models.profiles;
using mercApp.models.types;

namespace prefabs {

    public class GroupProfileModel : GroupProfile, IGroupProfileable {

        public int rankPoints { get; set; }
        public Dictionary<int, Group.Member> members { get; set; }
        public string profileText { get; set; }
        public bool applying { get; set; }
        public bool searching { get; set; }
        public List<Achievement> achievements { get; set; }

    }

}
