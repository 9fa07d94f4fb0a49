public static class Constants
{
    public static class PlayScene
    {
        /// <summary>
        /// Screen distance between two neighbouring dots; set after each level load.
        /// </summary>
        public static float PUZZLE_METER = 100f;
        /// <summary>
        /// Pick radius, in PUZZLE_METER units; below 0.5 so only one dot is in reach.
        /// </summary>
        public const float PICK_DIST_MAX = 0.4f;
        /// <summary>
        /// Press radius around the last released dot that undoes, in PUZZLE_METER units.
        /// </summary>
        public const float MINIMUM_DISTANCE_WITH_DOT = 0.4f;
        /// <summary>
        /// Edit-scene pick radius, in PUZZLE_METER units.
        /// </summary>
        public const float CURSOR_TARGET_LIMIT = 0.4f;
        /// <summary>
        /// How many hints from the current one may be shown.
        /// </summary>
        public const int SHOW_HINT_NUMBER = 3;
        /// <summary>
        /// World width of a line; set by the cursor from the line view.
        /// </summary>
        public static float LINE_LOSSY_SCALE_WIDTH = 0.1f;

        /// <summary>
        /// The spring of the cursor line: a first move, then swings that shrink until they end.
        /// </summary>
        public static class CursorTangleTangle
        {
            public const float START_DURATION = 0.1f;
            public const float MULTIPLIER_DURATION = 0.8f;
            public const float MULTIPLIER_LENGTH = 0.5f;
            public const float MAX_LENGTH = 0.5f;
            public const float SUBTRACTOR_LENGTH = 0.1f;
            public const float BOUNDARY_OF_TRANSITION = 0.2f;
            public const float BOUNDDARY_OF_END = 0.05f;
        }
    }
}
