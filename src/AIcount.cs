/*
 * Shared per-team AI lists that cannons read to pick enemy targets.
 */
using System.Collections.Generic;
using UnityEngine;



    public class AIcount : MonoBehaviour
    {
        public List<AI> team1List = new List<AI>();
        public List<AI> team2List = new List<AI>();
    }
