namespace Luxmeter.Models
{
    /// <summary>
    /// Fixed RGB approximations of the eight CRI test colour samples; each property returns a new
    /// instance.
    /// </summary>
    public class CRI
    {
        /// <summary>
        /// Reddish-orange Strong red
        /// </summary>
        public CIERGB TCS1
        {
            get
            {
                return new CIERGB(242.0, 185.0, 158.0);
            }
        }
        /// <summary>
        /// Riped lemon/beurre/png yellow
        /// </summary>
        public CIERGB TCS2
        {
            get
            {
                return new CIERGB(206.0, 177.0, 82.0);
            }
        }
        /// <summary>
        /// Deciduous tree leaves Spring green Plant leaf/chlorophyll shade
        /// </summary>
        public CIERGB TCS3
        {
            get
            {
                return new CIERGB(128.0, 186.0, 76.0);
            }
        }
        /// <summary>
        /// moss/myrtle/opal green Green cyan
        /// </summary>
        public CIERGB TCS4
        {
            get
            {
                return new CIERGB(0.0, 168.0, 166.0);
            }
        }
        /// <summary>
        /// Ultramarine/cornflower blue Strong blue
        /// </summary>
        public CIERGB TCS5
        {
            get
            {
                return new CIERGB(0.0, 159.0, 222.0);
            }
        }
        /// <summary>
        /// Core. midnight/dodger blue Dark blue
        /// </summary>
        public CIERGB TCS6
        {
            get
            {
                return new CIERGB(0.0, 134.0, 205.0);
            }
        }
        /// <summary>
        /// Light plum see/blackberry violet Light purple
        /// </summary>
        public CIERGB TCS7
        {
            get
            {
                return new CIERGB(165.0, 148.0, 198.0);
            }
        }
        /// <summary>
        /// pink/rose Light red violet
        /// </summary>
        public CIERGB TCS8
        {
            get
            {
                return new CIERGB(233.0, 155.0, 193.0);
            }
        }
        /// <summary>
        /// The initialiser is empty, so constructing this has no side effects.
        /// </summary>
        public CRI()
        {
            InitializeTestColorSamples();
        }

        void InitializeTestColorSamples()
        {
        }
    }
}
