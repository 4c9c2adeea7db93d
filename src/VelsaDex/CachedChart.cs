namespace VelsaDex
{

    /// <summary>
    /// This is a class used to store the bytes of a chart image, one created for each HTTP Client
    /// a new set of instruction see cachedchart ins generated, due to the ashx nature, the client
    /// will only get the image of the chart for a certain time period, the time you specify in secinterval,
    /// it will then transmit the HTML code to make the client refresh again.
    /// </summary>
    public class CachedChart
        {

        /// <summary>
        /// Unique ID for this chart, identified by timestamp and the users IP address.
        /// </summary>
        public string Id;


        /// <summary>
        /// This model is kept per viewer alongside the settings below. It is null for a new
        /// CachedChart until a model is assigned.
        /// </summary>
        public OxyPlot.PlotModel plotModel;

        /// <summary>
        /// This starts at 0 for every new chart. The string settings below start as empty strings,
        /// not null, so they can be joined into HTML without a null check.
        /// </summary>
        public int NextHourToProcess = 0;

        /// <summary>
        /// This contains the HTML and DHTML to send to the requesting browser for the SVG item(s)
        /// </summary>
        public string SVGHtml = "";

        /// <summary>
        /// Variable you are looking at, ASA, ACD, etc.
        /// </summary>
        public string Variable = "";


        /// <summary>
        /// True if this is a difference
        /// </summary>
        public bool Difference = false;
        
        /// <summary>
        /// Width of SVG Chart
        /// </summary>
        public string ChartWidth = "";

        /// <summary>
        /// Height of SVG Chart
        /// </summary>
        public string ChartHeight = "";

        /// <summary>
        /// Chart backgground
        /// </summary>
        public string ChartBackgroundColor = "";

        /// <summary>
        /// Chart fore colour (i.e. text colour)
        /// </summary>
        public string ChartForeGroundColour = "";

        /// <summary>
        /// Call center Id this chart is associated with
        /// </summary>
        public string CallCenterId = "";


        /// <summary>
        /// Call Center Label for the chart (axis Y)
        /// </summary>
        public string VariableLabel = "";

        /// <summary>
        /// ObjectType (Group, Domain or Queue, used?)
        /// </summary>

        public string ObjectType = "";

        /// <summary>
        /// Chart TYpe (Line and so on)
        /// </summary>
        public string ChartType = "";

        
        /// <summary>
        /// The last plot time, used to store if the DB was updated
        /// and whether we need to regenerage the chart.
        /// </summary>
        public System.DateTime dtLastPlotTime = System.DateTime.MinValue;
    }
}
