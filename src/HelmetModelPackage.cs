/*
 * Plain serializable data with no behaviour. Each HelmetSelection pairs a helmet type and prefab
 * with CustomSets, and each CustomSet gives an ability its model, two effect prefabs and two
 * flags.
 */
using UnityEngine;

public class HelmetModelPackage {

    [System.Serializable]
    public class HelmetSelection {
        public Helmets.HelmType helmType;
        public GameObject helmetPrefab;

        [System.Serializable]
        public class CustomSet {
            public Helmet.HelmAbility ability;
            public GameObject modelPrefab;
            public GameObject VanityFxPrefab;
            public GameObject VanityMenuFxPrefab;

            /// <summary>
            /// Both flags default to true for new entries.
            /// </summary>
            public bool useDefaultmodel = true;
            public bool useSuperShoes = true;
        }

        public CustomSet[] customSets;
    }
}
