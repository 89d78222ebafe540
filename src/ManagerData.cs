/*
 * Holds a version and description string pair in one public struct field.
 */
using UnityEngine;

    public class ManagerData
    {
        public Data info = new Data(); 	

        public struct Data
        {
            public string version;
            public string description;
        }
    }
