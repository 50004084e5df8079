/*
 * Draws a bar, dot or line graph from an array of GraphValue items inside a WinForms user control,
 * with optional polynomial trendline, gridlines, titles, value labels, a hover popup and a click
 * event. Draw or Redraw stores the data, fits the trendline samples in CalculateTrendline, then
 * calls draw_graph. draw_graph works out the value range, tick spacing and the pixel layout fields
 * (_graphLeft, _graphZero, _xSpacing and the rest) and fills _graphDataCoordinates with one hit
 * rectangle per item before painting everything into an offscreen bitmap. The mouse handlers and
 * the timer read those layout fields and rectangles to highlight items, show an InfoText popup and
 * raise DataClick, so they do nothing useful until a draw has run. Property setters only store
 * values; most changes become visible on the next Draw, Redraw, resize or paint.
 */
namespace CustomControls.SmartGraph {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;


    /// <summary>
    /// Summary description for SmartGraph.
    /// </summary>
    public class SmartGraph : System.Windows.Forms.UserControl {
        /// <summary>
        /// Signature for DataClick handlers; the DataEventArgs carries the clicked item's index and
        /// its GraphValue.
        /// </summary>
        public delegate void DataClickedEventHandler(object sender, DataEventArgs e);

        /// <summary>
        /// Raised by OnMouseClick on a left click over a bar, dot or the open popup, but only while
        /// DataClickEnable is true.
        /// </summary>
        public event DataClickedEventHandler DataClick;

        /// <summary>
        /// Tested as bit flags throughout: when Bar is set it wins over Dot, and line segments are
        /// drawn only when Bar is not set.
        /// </summary>
        private SmartGraphType _graphType;
        private double _lineSize;
        private Color _lineColor;
        private Color _backgroundColor;
        private Color _alternatingBackgroundColor;
        private Color _gridlineColor;
        private int _dotRadius;
        private bool _showGridlines;
        private bool _showGraphBorder;
        private bool _showTickmarks;
        private bool _showXAxisLabels;
        private bool _showYAxisLabels;
        private bool _showBarValues;

        /// <summary>
        /// The items being plotted; the constructor makes it an empty array so draw_graph can run
        /// before Draw is called.
        /// </summary>
        private GraphValue[] _data;
        /// <summary>
        /// Trendline curve sampled at 500 evenly spaced x positions by CalculateTrendline, or empty
        /// when there is no trendline to draw.
        /// </summary>
        private GraphValue[] _bestCurveData;
        /// <summary>
        /// One entry per data item; pxDistance is the horizontal offset from _graphLeft, and Major
        /// marks the items that get a label and a long tick.
        /// </summary>
        private TickMark[] _xTickMarks;
        /// <summary>
        /// Y axis ticks from the bottom of the range upwards; pxDistance is measured up from
        /// _graphZero and is negative below the x axis.
        /// </summary>
        private TickMark[] _yTickMarks;
        /// <summary>
        /// Stays null until the first draw_graph, which is what the mouse handlers check. Bars keep
        /// the value end in Y and a Height that is negative for values below zero; invalid items
        /// get zero width and height.
        /// </summary>
        private Rectangle[] _graphDataCoordinates;

        /// <summary>
        /// Pixel layout computed by draw_graph on every draw. _graphZero is the y pixel of the x
        /// axis, which sits between _graphTop and _graphBottom when there are negative values.
        /// </summary>
        private int _graphLeft;
        private int _graphRight;
        private int _graphTop;
        private int _graphZero;
        private int _graphBottom;
        private int _graphWidth;
        private int _graphHeight;
        /// <summary>
        /// Horizontal slot per item, as a double so slots do not drift; each bar takes 85% of a
        /// slot as _barWidth.
        /// </summary>
        private double _xSpacing;
        private int _barWidth;
        /// <summary>
        /// Index of the highlighted item, or -1 for none; the popup timer and the click handler
        /// rely on it.
        /// </summary>
        private int _lastHoveredItem;

        private bool _showTrendline;
        private int _trendlineOrder;
        private Color _trendlineColor;
        private double _trendlineLineSize;

        private string _dataSymbol;
        private int _dataDecimalPlaces;
        /// <summary>
        /// Largest and smallest valid values from the last draw, before padding; max is never below
        /// 0.5 and min never above 0.
        /// </summary>
        private double _maxValue;
        private double _minValue;
        /// <summary>
        /// Span of the y axis in data units, truncated to an int; every value-to-pixel conversion
        /// divides by it.
        /// </summary>
        private int _yExtent;

        private Color _dataHighlightColor;
        private Color _dataColor;
        private Color _dataOutlineColor;

        /// <summary>
        /// True while a popup is painted on screen; it blocks timer restarts and makes the mouse
        /// handlers test for hits on _dataPopupPath.
        /// </summary>
        private bool _dataPopupState;

        private string _title;
        private string _yAxisTitle;
        private string _xAxisTitle;

        private Font _titleFont;
        private Font _axisTitleFont;
        private Font _axisLabelFont;
        private Font _dataLabelFont;

        private Color _titleColor;
        private Color _axisTitleColor;
        private Color _axisLabelColor;
        private Color _dataLabelColor;

        private bool _dataClickEnable;

        /// <summary>
        /// Outline of the popup currently on screen, kept for hit testing and for clipping when the
        /// popup is erased.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath _dataPopupPath;

        /// <summary>
        /// One-shot hover timer: OnMouseMove restarts it and OnTimer stops it after each tick.
        /// </summary>
        private Timer timer;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Only stores the value; the new type shows on the next draw. Bar takes precedence over
        /// Dot in every drawing and hit branch.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(SmartGraphType.Bar),
            Description("The type of graph that will be drawn")
        ]
        public SmartGraphType GraphType {
            get {
                return _graphType;
            }
            set {
                _graphType = value;
            }
        }

        /// <summary>
        /// Pen width for the line segments between points; read only when draw_graph builds its
        /// pen.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(1.5),
            Description("The size of the line to be drawn")
        ]
        public double LineSize {
            get {
                return _lineSize;
            }
            set {
                _lineSize = value;
            }
        }

        /// <summary>
        /// Half the side of the square hit rectangle each dot gets, so a dot is DotRadius * 2
        /// pixels across.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(8),
            Description("The radius of the dots to be drawn")
        ]
        public int DotRadius {
            get {
                return _dotRadius;
            }
            set {
                _dotRadius = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::Black"),
            Description("The color of the line to be drawn")
        ]
        public Color LineColor {
            get {
                return _lineColor;
            }
            set {
                _lineColor = value;
            }
        }

        /// <summary>
        /// Fill for every other band between horizontal gridlines, starting with the top band;
        /// without gridlines it fills the whole plot area.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue("Color::FromArgb(240, 240, 240)"),
            Description("The color of the background to be drawn between the gridlines")
        ]
        public Color BackgroundColor {
            get {
                return _backgroundColor;
            }
            set {
                _backgroundColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::FromArgb(230, 230, 235)"),
            Description("The color of the alternating background to be drawn between the gridlines")
        ]
        public Color AlternatingBackgroundColor {
            get {
                return _alternatingBackgroundColor;
            }
            set {
                _alternatingBackgroundColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::LightGray"),
            Description("The color of the gridlines.")
        ]
        public Color GridlineColor {
            get {
                return _gridlineColor;
            }
            set {
                _gridlineColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::SteelBlue"),
            Description("The color of the data items such as bars or dots.")
        ]
        public Color DataColor {
            get {
                return _dataColor;
            }
            set {
                _dataColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::Black"),
            Description("The outline color of the data items such as bars or dots.")
        ]
        public Color DataOutlineColor {
            get {
                return _dataOutlineColor;
            }
            set {
                _dataOutlineColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::LimeGreen"),
            Description("The color of the data items while highlighted such as bars or dots.")
        ]
        public Color DataHighlightColor {
            get {
                return _dataHighlightColor;
            }
            set {
                _dataHighlightColor = value;
            }
        }

        /// <summary>
        /// When false, draw_graph_background fills the plot area with BackgroundColor only and
        /// draws no bands or grid.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(true),
            Description("Whether the gridlines and background colouring will be shown")
        ]
        public bool ShowGridlines {
            get {
                return _showGridlines;
            }
            set {
                _showGridlines = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue(false),
            Description("Whether a thin graph border will be shown")
        ]
        public bool ShowGraphBorder {
            get {
                return _showGraphBorder;
            }
            set {
                _showGraphBorder = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue(true),
            Description("Whether the tickmarks will be shown")
        ]
        public bool ShowTickmarks {
            get {
                return _showTickmarks;
            }
            set {
                _showTickmarks = value;
            }
        }

        /// <summary>
        /// Turning these labels off also lets the plot area extend lower, since room for them is
        /// reserved only when there are no negative values.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(true),
            Description("Whether the axis labels will be shown")
        ]
        public bool ShowXAxisLabels {
            get {
                return _showXAxisLabels;
            }
            set {
                _showXAxisLabels = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue(true),
            Description("Whether the axis labels will be shown")
        ]
        public bool ShowYAxisLabels {
            get {
                return _showYAxisLabels;
            }
            set {
                _showYAxisLabels = value;
            }
        }

        /// <summary>
        /// Bar values are drawn horizontally when the widest y value fits within 1.1 bar widths,
        /// otherwise rotated to read upwards.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(false),
            Description("Whether the values will be shown ontop of the bars")
        ]
        public bool ShowBarValues {
            get {
                return _showBarValues;
            }
            set {
                _showBarValues = value;
            }
        }

        /// <summary>
        /// The setter does not recompute the curve; call Redraw afterwards so CalculateTrendline
        /// runs with the trendline enabled.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(false),
            Description("Determines whether the trendline is shown")
        ]
        public bool ShowTrendline {
            get {
                return _showTrendline;
            }
            set {
                _showTrendline = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue(1),
            Description("The polynomial order of the trendline. 1 = Straight line.")
        ]
        public int TrendlineOrder {
            get {
                return _trendlineOrder;
            }
            set {
                // Only 1 (straight line) and 2 (quadratic) are accepted; any other value is
                // silently ignored. An accepted value refits the curve at once but does not
                // repaint.
                if (value > 0 && value < 3) {
                    _trendlineOrder = value;
                    CalculateTrendline();
                }
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::FromArgb(210, 60, 0)"),
            Description("The color of the trendline.")
        ]
        public Color TrendlineColor {
            get {
                return _trendlineColor;
            }
            set {
                _trendlineColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue(1.5),
            Description("The size of the trendline to be drawn")
        ]
        public double TrendlineLineSize {
            get {
                return _trendlineLineSize;
            }
            set {
                _trendlineLineSize = value;
            }
        }

        /// <summary>
        /// Put in front of every y axis label and bar value by value_string; for negative numbers
        /// the minus sign comes before the symbol, as in "-$3.50". A "$" symbol also raises the
        /// decimals to 2 when ticks are below 1.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(""),
            Description("The symbol inserted before the data and y-axis labels.")
        ]
        public string DataSymbol {
            get {
                return _dataSymbol;
            }
            set {
                _dataSymbol = value;
            }
        }

        /// <summary>
        /// When this is 0 and the tick spacing falls below 1, draw_graph uses 1 decimal (2 with a
        /// "$" symbol) for that draw; the stored value is unchanged.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue(0),
            Description("The number of decimal places for the data and y-axis labels.")
        ]
        public int DataDecimalPlaces {
            get {
                return _dataDecimalPlaces;
            }
            set {
                _dataDecimalPlaces = value;
            }
        }

        /// <summary>
        /// Read only; set by draw_graph on each draw, so it is 0 until the first draw.
        /// </summary>
        [
            Category("Data"),
            Description("The maximum value for the data.")
        ]
        public double MaxValue {
            get {
                return _maxValue;
            }
        }

        [
            Category("Data"),
            Description("The minimum value for the data.")
        ]
        public double MinValue {
            get {
                return _minValue;
            }
        }

        /// <summary>
        /// A non-empty title pushes _graphTop down by roughly the title font height.
        /// </summary>
        [
            Category("Data"),
            DefaultValue(""),
            Description("The title for the graph.")
        ]
        public string Title {
            get {
                return _title;
            }
            set {
                _title = value;
            }
        }

        [
            Category("Data"),
            DefaultValue(""),
            Description("The Y-Axis title for the graph.")
        ]
        public string YAxisTitle {
            get {
                return _yAxisTitle;
            }
            set {
                _yAxisTitle = value;
            }
        }

        [
            Category("Data"),
            DefaultValue(""),
            Description("The X-Axis title for the graph.")
        ]
        public string XAxisTitle {
            get {
                return _xAxisTitle;
            }
            set {
                _xAxisTitle = value;
            }
        }

        /// <summary>
        /// The height of this font sets the top margin of the plot when a title is present.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue("gcnew Drawing::Font(\"Arial\", 12, Drawing::FontStyle::Bold)"),
            Description("The font for the title.")
        ]
        public Font TitleFont {
            get {
                return _titleFont;
            }
            set {
                _titleFont = value;
            }
        }

        /// <summary>
        /// Its height also sets the band reserved below the plot for x axis labels, not only for
        /// the axis titles.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue("gcnew Drawing::Font(\"Arial\", 10, Drawing::FontStyle::Bold)"),
            Description("The font for the axis titles.")
        ]
        public Font AxisTitleFont {
            get {
                return _axisTitleFont;
            }
            set {
                _axisTitleFont = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("gcnew Drawing::Font(\"Arial\", 8.25, Drawing::FontStyle::Regular)"),
            Description("The font for the axis labels.")
        ]
        public Font AxisLabelFont {
            get {
                return _axisLabelFont;
            }
            set {
                _axisLabelFont = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("gcnew Drawing::Font(\"Arial\", 8.25, Drawing::FontStyle::Regular)"),
            Description("The font for the data labels.")
        ]
        public Font DataLabelFont {
            get {
                return _dataLabelFont;
            }
            set {
                _dataLabelFont = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::Black"),
            Description("The color of the title.")
        ]
        public Color TitleColor {
            get {
                return _titleColor;
            }
            set {
                _titleColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::Black"),
            Description("The color of the axis titles.")
        ]
        public Color AxisTitleColor {
            get {
                return _axisTitleColor;
            }
            set {
                _axisTitleColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::Black"),
            Description("The color of the axis labels.")
        ]
        public Color AxisLabelColor {
            get {
                return _axisLabelColor;
            }
            set {
                _axisLabelColor = value;
            }
        }

        [
            Category("Appearance"),
            DefaultValue("Color::Black"),
            Description("The color of the data labels.")
        ]
        public Color DataLabelColor {
            get {
                return _dataLabelColor;
            }
            set {
                _dataLabelColor = value;
            }
        }

        /// <summary>
        /// When false, items are still tracked under the pointer for the popup, but no highlight,
        /// hand cursor or DataClick happens.
        /// </summary>
        [
            Category("Functionality"),
            DefaultValue(true),
            Description("Enables the clickable feature of the data bars or dots.")
        ]
        public bool DataClickEnable {
            get {
                return _dataClickEnable;
            }
            set {
                _dataClickEnable = value;
            }
        }

        // sets the data before drawing
        public void Draw(GraphValue[] data) {

            // New data invalidates the old item indexes, so the hovered index is cleared before
            // the trendline is refitted and the graph redrawn.
            _data = data;
            _lastHoveredItem = -1;
            CalculateTrendline();
            draw_graph();
        }

        /// <summary>
        /// Sets the type before delegating so the redraw inside Draw already uses it.
        /// </summary>
        public void Draw(GraphValue[] data, SmartGraphType type) {

            _graphType = type;
            this.Draw(data);
        }

        /// <summary>
        /// Use after changing properties: refits the trendline from the current data and repaints
        /// straight to the screen.
        /// </summary>
        public void Redraw() {

            CalculateTrendline();
            draw_graph();
        }

        /// <summary>
        /// Sets every default to match the DefaultValue attributes, then prepares empty arrays, the
        /// hover timer and double buffering.
        /// </summary>
        public SmartGraph()
        : base() {
            try {
                // Set default values
                this._graphType = SmartGraphType.Bar;
                this._lineSize = 1.5;
                this._dotRadius = 8;
                this._lineColor = Color.Black;
                this._backgroundColor = Color.FromArgb(240, 240, 240);
                this._alternatingBackgroundColor = Color.FromArgb(230, 230, 235);
                this._showGridlines = true;
                this._showGraphBorder = false;
                this._showTickmarks = true;
                this._showXAxisLabels = true;
                this._showYAxisLabels = true;
                this._showBarValues = false;
                this._trendlineOrder = 1;
                this._showTrendline = false;
                this._trendlineColor = Color.FromArgb(210, 60, 0);
                this._trendlineLineSize = 1.5;
                this._dataSymbol = "";
                this._dataDecimalPlaces = 0;
                this._maxValue = 0;
                this._dataHighlightColor = Color.LimeGreen;
                this._dataColor = Color.SteelBlue;
                this._dataOutlineColor = Color.Black;
                this._gridlineColor = Color.LightGray;
                this._lastHoveredItem = -1;

                this._title = "";
                this._yAxisTitle = "";
                this._xAxisTitle = "";

                this._titleFont = new Font("Arial", 12, FontStyle.Bold);
                this._axisTitleFont = new Font("Arial", 10, FontStyle.Bold);
                this._axisLabelFont = new Font("Arial", 8.25f, FontStyle.Regular);
                this._dataLabelFont = new Font("Arial", 8.25f, FontStyle.Regular);

                this._titleColor = Color.Black;
                this._axisTitleColor = Color.Black;
                this._axisLabelColor = Color.Black;
                this._dataLabelColor = Color.Black;

                this._dataClickEnable = true;

                // Array.Resize on a null array creates an empty one, so the data, curve and tick
                // loops run safely before any Draw. _graphDataCoordinates stays null on purpose as
                // the signal that nothing was drawn yet.
                Array.Resize(ref this._data, 0);
                Array.Resize(ref this._bestCurveData, 0);
                Array.Resize(ref this._xTickMarks, 0);
                Array.Resize(ref this._yTickMarks, 0);

                this._dataPopupState = false;

                // Enabled at once with the default interval; its first tick finds no hovered item,
                // draws nothing and stops the timer.
                timer = new Timer();
                timer.Enabled = true;
                timer.Tick += new EventHandler(this.OnTimer);

                // AllPaintingInWmPaint with OptimizedDoubleBuffer lets OnPaint repaint without a
                // separate background erase.
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

                // This call is required by the Windows.Forms Form Designer.
                InitializeComponent();
            } catch {
                // Any failure while building the control releases what the base class already
                // holds before the exception is rethrown.
                base.Dispose(true);
                throw;
            }
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The timer is disposed alongside the designer components; the finally block makes
            // sure the base dispose runs even if that throws.
            if (disposing) {
                try {
                    if (components != null)
                        components.Dispose();
                    timer.Dispose();
                } finally {
                    base.Dispose(true);
                }
            } else
                base.Dispose(false);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent() {
            this.SuspendLayout();
            // 
            // SmartGraph
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "SmartGraph";
            this.Size = new System.Drawing.Size(250, 200);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Least squares fit of the valid values against their 1-based positions. Invalid values
        /// are left out of the sums, but later points keep their original x, so gaps do not shift
        /// the curve. Does nothing while the trendline is hidden.
        /// </summary>
        private void CalculateTrendline() {

            if (!_showTrendline)
                return;

            // calculate the linear slope of the data
            if (this._trendlineOrder == 1 && _data.Length > 1) {

                // Sums for the normal equations. With values 2, 4, 6: sumY 12, sumX 6, sumX2 14,
                // sumXY 28, n 3, giving a0 0 and a1 2, the line y = 2x.
                double sumY = 0.0;
                double sumX = 0.0;
                double sumX2 = 0.0;
                double sumXY = 0.0;
                int invalidData = 0;

                for (int i = 1; i < (_data.Length + 1); i++) {
                    if (_data[i - 1].Value != GraphValue.InvalidValue) {
                        double value = _data[i - 1].Value;

                        sumY += value;
                        sumX += i;
                        sumX2 += ((double)i * i);
                        sumXY += ((double)i) * value;
                    } else {
                        invalidData++;
                    }
                }

                // n counts only valid points; at least two are needed to fit a line.
                double n = _data.Length - invalidData;

                if (n >= 2) {
                    double a0 = (sumY * sumX2 - sumX * sumXY) / (n * sumX2 - sumX * sumX);
                    double a1 = (n * sumXY - sumX * sumY) / (n * sumX2 - sumX * sumX);

                    Array.Resize(ref this._bestCurveData, 500);

                    int i;
                    for (i = 0; i < _bestCurveData.Length; i++) {

                        _bestCurveData[i] = new GraphValue();

                        // x runs from 1 to just under the last position. With 3 items, sample 250
                        // of 500 gives x = 2 * 250 / 500 + 1 = 2, the middle item.
                        double x = (_data.Length - 1) * (double)i / _bestCurveData.Length + 1;
                        _bestCurveData[i].Value = a0 + a1 * x;
                    }
                } else {
                    Array.Resize(ref this._bestCurveData, 0);
                }
            } else if (this._trendlineOrder == 2 && _data.Length > 1) {

                double sumY = 0.0;
                double sumX = 0.0;
                double sumX2 = 0.0;
                double sumX3 = 0.0;
                double sumX4 = 0.0;
                double sumXY = 0.0;
                double sumX2Y = 0.0;
                int invalidData = 0;

                for (int i = 1; i < (_data.Length + 1); i++) {
                    if (_data[i - 1].Value != GraphValue.InvalidValue) {
                        double value = _data[i - 1].Value;

                        sumY += value;
                        sumX += i;
                        sumX2 += ((double)i * i);
                        sumX3 += ((double)i * i * i);
                        sumX4 += ((double)i * i * i * i);
                        sumXY += i * value;
                        sumX2Y += (double)i * i * value;
                    } else {
                        invalidData++;
                    }
                }

                double n = _data.Length - invalidData;

                if (n >= 2) {

                    // Solves the 3x3 normal equations for a0 + a1 x + a2 x squared by Cramer's
                    // rule; denom is the determinant of the matrix of power sums n, sumX, sumX2,
                    // sumX3 and sumX4.
                    double denom = n * (sumX2 * sumX4 - sumX3 * sumX3) - sumX * (sumX * sumX4 - sumX2 * sumX3) + sumX2 * (sumX * sumX3 - sumX2 * sumX2);

                    double a0 = (sumY * (sumX2 * sumX4 - sumX3 * sumX3) + sumXY * (sumX2 * sumX3 - sumX * sumX4) + sumX2Y * (sumX * sumX3 - sumX2 * sumX2)) / denom;
                    double a1 = (sumY * (sumX2 * sumX3 - sumX * sumX4) + sumXY * (n * sumX4 - sumX2 * sumX2) + sumX2Y * (sumX * sumX2 - n * sumX3)) / denom;
                    double a2 = (sumY * (sumX * sumX3 - sumX2 * sumX2) + sumXY * (sumX * sumX2 - n * sumX3) + sumX2Y * (n * sumX2 - sumX * sumX)) / denom;

                    Array.Resize(ref this._bestCurveData, 500);

                    int i;
                    for (i = 0; i < _bestCurveData.Length; i++) {

                        _bestCurveData[i] = new GraphValue();

                        double x = (_data.Length - 1) * (double)i / _bestCurveData.Length + 1;
                        _bestCurveData[i].Value = a0 + a1 * x + a2 * x * x;
                    }
                } else {
                    Array.Resize(ref this._bestCurveData, 0);
                }
            } else {

                // Fewer than two items, or an order other than 1 or 2, leaves no curve, and
                // draw_trendline then returns at once.
                Array.Resize(ref this._bestCurveData, 0);
            }
        }

        // when the timer has elapsed a popup is displayed
        protected void OnTimer(Object obj, EventArgs ea)
        {
            // show the popup
            if(!_dataPopupState && _lastHoveredItem >= 0 && _data[_lastHoveredItem].InfoText.Length > 0)
            {
                // Runs when the hover timer fires or on a right click, only when no popup is
                // showing and the hovered item has InfoText. The anchor point is the item's tick x
                // and its value height, using the same mapping as draw_graph.
                int x = _graphLeft + _xTickMarks[_lastHoveredItem].pxDistance;
                int y = _graphZero - (int)(_data[_lastHoveredItem].Value * _graphHeight/_yExtent);

                Graphics g = this.CreateGraphics();
                Font font = new Font("Arial", 8.25f, FontStyle.Regular);

                // Starts 150 pixels wide and widens in steps of 10 until the wrapped text is no
                // taller than half the width. For example, 90 pixels of text at width 150 exceeds
                // 75, so it is measured again at 160.
                int rectWidth = 150;

                //find the height of the text
                SizeF size = g.MeasureString(_data[_lastHoveredItem].InfoText, font, rectWidth);
                int rectHeight = (int)size.Height;

                // make the popup at least one line high
                if(rectHeight < font.Height)
                    rectHeight = font.Height;

                // if the rectangle is too tall increase the width to try and achieve a 
                // more compact size
                while(rectHeight > (int)(rectWidth * 0.5)) {
                    rectWidth += 10;
                    size = g.MeasureString(_data[_lastHoveredItem].InfoText, font, rectWidth);
                    rectHeight = (int)size.Height;
                }

                // Default placement is 8 pixels left of and 10 below the point; it is moved left
                // to stay inside _graphRight.
                Rectangle rect = new Rectangle(x - 8, y + 10, rectWidth, rectHeight);

                if (rect.Right > _graphRight) {
                    rect.X = rect.X + (_graphRight - rect.Right);
                }

                // If it would pass the bottom it flips above the point, ending 10 pixels above it.
                // If that then passes the top, it moves down by half its height plus 10 and right
                // by 18, so it sits beside the point.
                if (rect.Bottom > _graphBottom) {
                    rect.Y = rect.Y - (rect.Height + 20);

                    if (rect.Top < _graphTop) {
                        rect.Y = rect.Y + (rect.Height / 2 + 10);
                        rect.X = rect.X + 18;
                    }
                }

                // The previous outline is released before a new one replaces it.
                if (_dataPopupPath != null)
                    _dataPopupPath.Dispose();
                _dataPopupPath = new System.Drawing.Drawing2D.GraphicsPath();

                // Traces the outline edge by edge: left edge downwards, bottom left to right,
                // right edge upwards, then top right to left. Whichever edge faces the point gets
                // a notch to (x, y), 8 pixels to each side where the edge is long enough,
                // otherwise running straight from the corner.
                if (rect.X > x) {

                    if ((y - 8) > rect.Y) {
                        _dataPopupPath.AddLine(rect.X, rect.Y, rect.X, y - 8);
                        _dataPopupPath.AddLine(rect.X, y - 8, x, y);
                    } else {
                        _dataPopupPath.AddLine(rect.X, rect.Y, x, y);
                    }

                    if ((y + 8) > rect.Bottom) {
                        _dataPopupPath.AddLine(x, y, rect.X, rect.Bottom);
                    } else {
                        _dataPopupPath.AddLine(x, y, rect.X, y + 8);
                        _dataPopupPath.AddLine(rect.X, y + 8, rect.X, rect.Bottom);
                    }
                } else {

                    _dataPopupPath.AddLine(rect.X, rect.Y, rect.X, rect.Bottom);
                }

                if (rect.Y < y) {

                    if (x - 8 > rect.X) {
                        _dataPopupPath.AddLine(rect.X, rect.Bottom, x - 8, rect.Bottom);
                        _dataPopupPath.AddLine(x - 8, rect.Bottom, x, y);
                    } else {
                        _dataPopupPath.AddLine(rect.X, rect.Bottom, x, y);
                    }

                    if (x <= (rect.Right - 8)) {
                        _dataPopupPath.AddLine(x, y, x + 8, rect.Bottom);
                        _dataPopupPath.AddLine(x + 8, rect.Bottom, rect.Right, rect.Bottom);
                    } else {
                        _dataPopupPath.AddLine(x, y, rect.Right, rect.Bottom);
                    }
                } else {

                    _dataPopupPath.AddLine(rect.X, rect.Bottom, rect.Right, rect.Bottom);
                }

                if (rect.Right < x) {

                    if ((y + 8) < rect.Bottom) {
                        _dataPopupPath.AddLine(rect.Right, rect.Bottom, rect.Right, y + 8);
                        _dataPopupPath.AddLine(rect.Right, y + 8, x, y);
                    } else {
                        _dataPopupPath.AddLine(rect.Right, rect.Bottom, x, y);
                    }

                    if ((y - 8) > rect.Y) {
                        _dataPopupPath.AddLine(x, y, rect.Right, y - 8);
                        _dataPopupPath.AddLine(rect.Right, y - 8, rect.Right, rect.Y);
                    } else {
                        _dataPopupPath.AddLine(x, y, rect.Right, rect.Y);
                    }
                } else {

                    _dataPopupPath.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Y);
                }

                if (rect.Y > y) {

                    if (x <= (rect.Right - 8)) {
                        _dataPopupPath.AddLine(rect.Right, rect.Y, x + 8, rect.Y);
                        _dataPopupPath.AddLine(x + 8, rect.Y, x, y);
                    } else {
                        _dataPopupPath.AddLine(rect.Right, rect.Y, x, y);
                    }

                    if (x - 8 > rect.X) {
                        _dataPopupPath.AddLine(x, y, x - 8, rect.Y);
                        _dataPopupPath.AddLine(x - 8, rect.Y, rect.X, rect.Y);
                    } else {
                        _dataPopupPath.AddLine(x, y, rect.X, rect.Y);
                    }
                } else {

                    _dataPopupPath.AddLine(rect.Right, rect.Y, rect.X, rect.Y);
                }

                // Painted directly on the screen rather than into the offscreen bitmap, so any
                // full draw_graph removes it.
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // fill in the popup rectangle with a tan color
                g.FillPath(Brushes.Tan, _dataPopupPath);

                // draw the popup rectangle
                g.DrawPath(Pens.Black, _dataPopupPath);

                // draw the text
                RectangleF rectF = rect;
                g.DrawString(_data[_lastHoveredItem].InfoText, font, Brushes.Black, rectF);

                // Marks the popup as shown, so mouse moves stop restarting the timer and start
                // testing for hits on the popup.
                _dataPopupState = true;

                g.Dispose();
                font.Dispose();
            }

            // Stopped on every tick, shown or not, so the timer acts as a one-shot delay that
            // OnMouseMove rearms.
            timer.Stop();
        }

        // checks whether the mouse pointer has entered a bar, setting
        // that bar to be highlighted, if it has the cursor also changes
        protected override void OnMouseMove(MouseEventArgs e) {
            // Nothing to hit test until draw_graph has filled _graphDataCoordinates.
            base.OnMouseMove(e);
            if (_graphDataCoordinates == null)
                return;

            // restart the popup timer
            if(!_dataPopupState) {
                // Each move restarts a 900 ms countdown while no popup is up, so the popup appears
                // only after the pointer rests that long.
                timer.Stop();
                timer.Interval = 900;
                timer.Start();
            }

            int currenthit = -1;

            // A pointer matches an item when it lies within the rectangle's x span and between Y
            // and Y + Height. For bars below zero Height is negative, so the test is flipped; the
            // last matching index wins.
            for(int i = 0; i < _graphDataCoordinates.Length; i++) {
                if(e.X >= this._graphDataCoordinates[i].X && e.X <= this._graphDataCoordinates[i].X + this._graphDataCoordinates[i].Width) {
                    if(this._graphDataCoordinates[i].Height > 0)
                    {
                        if(e.Y >= this._graphDataCoordinates[i].Y && e.Y <= this._graphDataCoordinates[i].Y + this._graphDataCoordinates[i].Height)
                            currenthit = i;
                    }
                    else if(e.Y <= this._graphDataCoordinates[i].Y && e.Y >= this._graphDataCoordinates[i].Y + this._graphDataCoordinates[i].Height)
                    {
                        currenthit = i;
                    }
                }
            }

            // check if the popup has been hit
            if(_dataPopupState == true) {

                // Even-odd ray test against the popup outline: each edge that spans the pointer's
                // y and crosses to its right flips hit, so an odd count means the pointer is
                // inside.
                bool hit = false;
                int j = _dataPopupPath.PointCount - 1;
                for (int i = 0; i < _dataPopupPath.PointCount; j=i++) {
                  if ((( _dataPopupPath.PathPoints[i].Y <= (float)e.Y) && ((float)e.Y < _dataPopupPath.PathPoints[j].Y))
                    || (( _dataPopupPath.PathPoints[j].Y <= (float)e.Y) && ((float)e.Y < _dataPopupPath.PathPoints[i].Y)))
                    {
                    if ((float)e.X < (_dataPopupPath.PathPoints[j].X - _dataPopupPath.PathPoints[i].X) * ((float)e.Y - _dataPopupPath.PathPoints[i].Y)
                        / (_dataPopupPath.PathPoints[j].Y - _dataPopupPath.PathPoints[i].Y) + _dataPopupPath.PathPoints[i].X)
                        hit = !hit;
                    }
                }

                // Over the popup, the hovered item counts as still hit, so moving onto the popup
                // neither clears it nor removes the highlight.
                if (hit) {
                    currenthit = _lastHoveredItem;
                }
            }

            // A new bitmap starts fully transparent, so when it is copied to the screen at the end
            // only the pixels painted below change.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // unhighlight the previously hovered bar
            if (currenthit != _lastHoveredItem && _lastHoveredItem >= 0)
            {
                // Redraws the previously hovered item unhighlighted and puts back the trendline
                // segment across its rectangle.
                if (this._dataClickEnable)
                {
                    if ((this._graphType & SmartGraphType.Bar) != 0)
                    {
                        this.draw_graph_bar(g, this._graphDataCoordinates[this._lastHoveredItem], false);
                        this.draw_trendline(g, this._graphDataCoordinates[this._lastHoveredItem]);
                    }
                    else if ((this._graphType & SmartGraphType.Dot) != 0)
                    {
                        this.draw_graph_dot(g, this._graphDataCoordinates[this._lastHoveredItem], false);
                        this.draw_trendline(g, this._graphDataCoordinates[this._lastHoveredItem]);
                    }
                    this.Cursor = Cursors.Default;
                }

                _lastHoveredItem = -1;

                // clear the popup
                if(_dataPopupState == true)
                {
                    _dataPopupState = false;

                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    // Copies the popup outline and clips to its area plus a 1.5 pixel widened
                    // border, so the full graph redraw below only restores the pixels the popup
                    // covered.
                    System.Drawing.Drawing2D.GraphicsPath popup = new System.Drawing.Drawing2D.GraphicsPath(
                        this._dataPopupPath.PathPoints, this._dataPopupPath.PathTypes);
                    
                    g.SetClip(popup);
                    Pen pen = new Pen(Color.Black, 1.5f);
                    popup.Widen(pen);
                    pen.Dispose();
                    g.SetClip(popup, System.Drawing.Drawing2D.CombineMode.Union);

                    g.Clear(this.BackColor);

                    draw_graph(g);
                    popup.Dispose();
                }
            }

            // highlight the bar under the cursor
            if (currenthit >= 0 && currenthit != _lastHoveredItem)
            {
                // Highlights the newly hovered item and redraws the trendline over it, since the
                // bar or dot repaint covers that stretch of the line.
                if (this._dataClickEnable)
                {
                    if ((this._graphType & SmartGraphType.Bar) != 0)
                    {
                        this.draw_graph_bar(g, this._graphDataCoordinates[currenthit], true);
                    }
                    else if ((this._graphType & SmartGraphType.Dot) != 0)
                    {
                        this.draw_graph_dot(g, this._graphDataCoordinates[currenthit], true);
                    }
                    this.draw_trendline(g, this._graphDataCoordinates[currenthit]);
                    this.Cursor = Cursors.Hand;
                }

                // Recorded even when clicking is disabled, so the popup still works for that item.
                _lastHoveredItem = currenthit;
            }

            // One copy to the screen per move; the transparent parts of the bitmap leave the
            // existing picture untouched.
            Graphics graph = this.CreateGraphics();
            graph.DrawImage(bmp, 0, 0);
            bmp.Dispose();
            g.Dispose();
            graph.Dispose();
        }

        /// <summary>
        /// Restores the highlighted item and cursor when the pointer leaves. Because the index
        /// becomes -1, a timer tick still pending finds no item and shows nothing.
        /// </summary>
        protected override void OnMouseLeave(System.EventArgs e) {
            base.OnMouseLeave(e);

            if (_lastHoveredItem >= 0) {

                if (this._dataClickEnable) {

                    // unhovers the highlighted item, redrawing it
                    Graphics g = this.CreateGraphics();

                    if ((this._graphType & SmartGraphType.Bar) != 0) {
                        this.draw_graph_bar(g, this._graphDataCoordinates[_lastHoveredItem], false);
                    } else if ((this._graphType & SmartGraphType.Dot) != 0) {
                        this.draw_graph_dot(g, this._graphDataCoordinates[_lastHoveredItem], false);
                    }
                    this.draw_trendline(g, this._graphDataCoordinates[_lastHoveredItem]);

                    this.Cursor = Cursors.Default;
                    g.Dispose();
                }

                _lastHoveredItem = -1;
            }
        }

        /// <summary>
        /// Uses the same item and popup hit tests as OnMouseMove, so clicking on the popup reports
        /// the item it belongs to.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);
            if (_graphDataCoordinates == null)
                return;

            int currenthit = -1;

            // gets the item under the cursor
            for (int i = 0; i < _graphDataCoordinates.Length; i++) {
                if (e.X >= this._graphDataCoordinates[i].X && e.X <= this._graphDataCoordinates[i].X + this._graphDataCoordinates[i].Width) {
                    if (this._graphDataCoordinates[i].Height > 0) {
                        if (e.Y >= this._graphDataCoordinates[i].Y && e.Y <= this._graphDataCoordinates[i].Y + this._graphDataCoordinates[i].Height)
                            currenthit = i;
                    } else if (e.Y <= this._graphDataCoordinates[i].Y && e.Y >= this._graphDataCoordinates[i].Y + this._graphDataCoordinates[i].Height) {
                        currenthit = i;
                    }
                }
            }
            
            // check if the popup has been hit
            if (_dataPopupState == true) {
                
                bool hit = false;
                int j = _dataPopupPath.PointCount - 1;
                for (int i = 0; i < _dataPopupPath.PointCount; j = i++) {
                    if ((( _dataPopupPath.PathPoints[i].Y <= (float)e.Y) && ((float)e.Y < _dataPopupPath.PathPoints[j].Y))
                        || (( _dataPopupPath.PathPoints[j].Y <= (float)e.Y) && ((float)e.Y < _dataPopupPath.PathPoints[i].Y))) {
                        if ((float)e.X < (_dataPopupPath.PathPoints[j].X - _dataPopupPath.PathPoints[i].X) * ((float)e.Y - _dataPopupPath.PathPoints[i].Y)
                            / (_dataPopupPath.PathPoints[j].Y - _dataPopupPath.PathPoints[i].Y) + _dataPopupPath.PathPoints[i].X)
                                hit = !hit;
                    }
                }

                if (hit == true) {
                    currenthit = _lastHoveredItem;
                }
            }

            // A left click first erases any popup by redrawing the graph clipped to the popup and
            // its border, then raises DataClick for the item under the pointer.
            if (e.Button == MouseButtons.Left && this._dataClickEnable) {

                // clear popup
                if (_dataPopupState == true) {
                    _dataPopupState = false;

                    Graphics g = this.CreateGraphics();

                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    System.Drawing.Drawing2D.GraphicsPath popup = new System.Drawing.Drawing2D.GraphicsPath(
                        this._dataPopupPath.PathPoints, this._dataPopupPath.PathTypes);
                    
                    g.SetClip(popup);
                    Pen pen = new Pen(Color.Black, 1.5f);
                    popup.Widen(pen);
                    pen.Dispose();
                    g.SetClip(popup, System.Drawing.Drawing2D.CombineMode.Union);

                    draw_graph(g);

                    popup.Dispose();
                    g.Dispose();
                }

                // fire an event when a bar or dot is clicked on 
                if (currenthit >= 0) {
                    // Copied to a local first so a handler removed meanwhile does not leave a null
                    // to call.
                    DataClickedEventHandler handler = DataClick;
                    if (handler != null) {
                        handler(this, new DataEventArgs(currenthit, _data[currenthit]));
                    }
                }
            } else if (e.Button == MouseButtons.Right && _dataPopupState == false) {

                // A right click with no popup showing opens the popup for the hovered item at once
                // instead of waiting for the timer.
                OnTimer(null, null);
            }
        }

        // redraws the graph when the size of the control has changed
        protected override void OnResize(EventArgs e) {
            // Every layout value depends on Width and Height, so any resize recomputes and
            // repaints the whole graph.
            base.OnResize(e);
            this.draw_graph();
        }

        // OnPaint is called when the window is repainted, in this case the whole graph will be redrawn
        protected override void OnPaint(PaintEventArgs e) {
            // Repaints everything through the offscreen bitmap onto the paint Graphics.
            this.draw_graph(e.Graphics);
            base.OnPaint(e);
        }

        // clears the drawing area and redraws it from the internal storage
        protected void draw_graph(Graphics g) {
            // nothing to draw on, e.g. while the parent form is minimized
            if (this.Width == 0 || this.Height == 0)
                return;

            // creates a smooth bitmap to double buffer the drawing
            Bitmap outputBitmap = new Bitmap(this.Width, this.Height);
            // All drawing goes into this control-sized bitmap, which is then copied to g in a
            // single DrawImage.
            Graphics outputGraphics = Graphics.FromImage(outputBitmap);
            outputGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // clears the drawing area
            outputGraphics.Clear(this.BackColor);

            Pen blackPen = new Pen(Color.Black);
            SolidBrush brush = new SolidBrush(Color.SteelBlue);
            SolidBrush titleBrush = new SolidBrush(_titleColor);
            SolidBrush axisTitleBrush = new SolidBrush(_axisTitleColor);
            SolidBrush axisLabelBrush = new SolidBrush(_axisLabelColor);
            SolidBrush dataLabelBrush = new SolidBrush(_dataLabelColor);
            Pen linePen = new Pen(this._lineColor, (float)this._lineSize);

            int i;

            StringFormat format = new StringFormat();

            // Starting max at 0.5 and min at 0 keeps zero on the axis and gives even empty or
            // all-negative data a positive range.
            double max = 0.5;
            double min = 0;
            string dataLargestString = "";
            for (i = 0; i < _data.Length; i++)
            {
                if (_data[i].Value != GraphValue.InvalidValue) {
                    if (_data[i].Value > max)
                        max = _data[i].Value;
                    if (_data[i].Value < min)
                        min = _data[i].Value;
                }

                // The longest label is chosen by character count and only used to estimate how
                // many x labels fit.
                if (_data[i].Label.Length > dataLargestString.Length)
                    dataLargestString = _data[i].Label;
            }

            // Stored before the padding below, so MaxValue and MinValue report the data itself.
            _maxValue = max;
            _minValue = min;

            // extend range a bit of maximum
            max = max * 1.05;
            if (min < 0)
                min = min * 1.05;

            int numDecimalPlaces = _dataDecimalPlaces;

            int yNumTickMarks = 0;
            if (_data.Length > 0) {

                // calculate a rough range for the axis
                double roughRange = (max - min) * 16 / (this.Height + 10);

                // calculate the magnitude of the range
                int intRange = (int)(System.Math.Log10(roughRange) + 1);

                // calculate the tickmark distance
                double tickDistance = System.Math.Round(roughRange / System.Math.Pow(10, intRange), 1);

                // The normalized spacing is kept at least 0.5 (0.05 for small maxima) before
                // scaling back, and the scaled spacing at least 1 (0.1 for small maxima).
                if (tickDistance < 0.05 && max < 5)
                    tickDistance = 0.05;
                else if (tickDistance < .5)
                    tickDistance = .5;

                tickDistance = tickDistance * System.Math.Pow(10, intRange);

                if (tickDistance < 0.1 && max < 5)
                    tickDistance = 0.1;
                else if (tickDistance < 1) {
                    tickDistance = 1;
                }

                // expand extents so that distance is a multiple of the tickmark distance
                if (tickDistance < 1)
                    max = System.Math.Ceiling(max);
                else
                    max = max + ((int)tickDistance - ((int)max % (int)tickDistance));

                // Pushes min down to a multiple as well; with C# remainders negative for negative
                // operands, -21 with spacing 8 gives -21 - (8 - 5) = -24.
                if (min < 0) {
                    if (tickDistance < 1)
                        min = System.Math.Floor(min);
                    else
                        min = min - ((int)tickDistance + ((int)min % (int)tickDistance));
                }

                // Ticks include both ends: span 112 with spacing 8 gives 15 ticks.
                yNumTickMarks = (int)((max - min) / tickDistance) + 1;

                if (tickDistance < 1 && numDecimalPlaces == 0) {
                    if (_dataSymbol == "$") {
                            numDecimalPlaces = 2;
                    } else {
                        numDecimalPlaces = 1;
                    }
                }
            }

            // Truncated to an int and used as the divisor for every value-to-pixel mapping in the
            // class.
            _yExtent = (int)(max - min);

            // calculate major drawing sections
            _graphTop = 4;

            // see if the title is to be included at the top
            if (_title.Length > 0) {
                _graphTop += _titleFont.Height - 3;
            }
            _graphBottom = this.Height - 4;

            // see if the x axis labels need to be calculated in
            if (_showXAxisLabels && min >= 0) {
                _graphBottom = this.Height - _axisTitleFont.Height - 4;
            }

            // see if the x axis title needs to be calculated in
            if (_xAxisTitle.Length > 0) {
                _graphBottom -= _axisTitleFont.Height;
            }

            // calculate where the x axis will be, taking into account negative data
            if (_minValue < 0)
                _graphZero = (int)(_graphTop + (_graphBottom - _graphTop) * max / (max - min));
            else
                _graphZero = _graphBottom;

            // check if the y axis labels need resizing
            if (_showYAxisLabels) {
                // The wider of the top and bottom labels, judged by character count, sets the left
                // margin for the y labels.
                string maxLabel = value_string(min + _yExtent, numDecimalPlaces);
                string minLabel = value_string(min, numDecimalPlaces);

                if (maxLabel.Length > minLabel.Length) {
                    SizeF size = outputGraphics.MeasureString(maxLabel, _axisLabelFont);
                    _graphLeft = (int)size.Width + 3;
                } else {
                    SizeF size = outputGraphics.MeasureString(minLabel, _axisLabelFont);
                    _graphLeft = (int)size.Width + 3;
                }
            } else {
                _graphLeft = 2;
            }

            // adjust for the axis title
            if (_yAxisTitle.Length > 0) {
                _graphLeft += _axisTitleFont.Height;
            }

            _graphRight = this.Width - 5;
            _graphWidth = _graphRight - _graphLeft;
            _graphHeight = _graphBottom - _graphTop;

            // Example: width 250 and _graphLeft 30 give a plot 215 pixels wide; 10 items then get
            // 21.5 pixels each and bars of 18.
            _xSpacing = (double)_graphWidth / _data.Length;
            _barWidth = (int)(this._xSpacing * 0.85);


            // recalculate the spacing for x axis labels
            SizeF dataLabelSize = outputGraphics.MeasureString(dataLargestString, _axisLabelFont);
            // If every label needs its width plus 2 pixels, only every skipNum-th item is
            // labelled. Labels 30 pixels wide on 10 items need 320 pixels; 320 / 215 + 1 = 2, so
            // every other item gets a label.
            int xCoverage = ((int)dataLabelSize.Width + 2) * _data.Length;
            int skipNum = (xCoverage / System.Math.Max(_graphWidth, 1)) + 1;


            Array.Resize(ref this._xTickMarks, _data.Length);

            for (i = 0; i < _xTickMarks.Length; i++)
            {
                // Each tick sits at the centre of its slot, measured from _graphLeft.
                this._xTickMarks[i] = new TickMark((int)(_xSpacing * i + _xSpacing / 2), "", false);

                if (i % skipNum == 0) {
                    this._xTickMarks[i].Major = true;
                    this._xTickMarks[i].Text = _data[i].Label;
                }
            }

            Array.Resize(ref this._yTickMarks, yNumTickMarks);

            // Based on half the largest value: an order of 6 or more switches the labels to
            // millions with "M", 3 or more to thousands with "K". For 5,000,000, log10 of
            // 2,500,000 is 6.4, so "M" is used.
            int units = (int)System.Math.Log10(_maxValue / 2);

            for (i = 0; i < _yTickMarks.Length; i++)
            {
                // Spreads the ticks evenly from min to min + _yExtent; pxPosition is negative for
                // ticks below the x axis.
                double yAbsValue = min + (double)_yExtent * i / (yNumTickMarks - 1.0);

                int pxPosition = (int)(yAbsValue * _graphHeight / _yExtent);

                // create a nicer looking axis
                if (units >= 6) {
                    this._yTickMarks[i] = new TickMark(pxPosition, value_string(yAbsValue / 1000000,
                        (int)System.Math.Log10(900000.0 * yNumTickMarks / _yExtent) + 1) + "M", true);
                } else if (units >= 3) {
                    this._yTickMarks[i] = new TickMark(pxPosition, value_string(yAbsValue / 1000,
                        (int)System.Math.Log10(900.0 * yNumTickMarks / _yExtent) + 1) + "K", true);
                } else {
                    this._yTickMarks[i] = new TickMark(pxPosition, value_string(yAbsValue, numDecimalPlaces), true);
                }
            }

            // The background goes first so gridlines sit behind the axes, labels and data.
            draw_graph_background(outputGraphics);

            // draw a title at the top, centered on the graph                        
            format.Alignment = StringAlignment.Center;

            outputGraphics.DrawString(this._title, this._titleFont, titleBrush,
                _graphLeft + _graphWidth/2, 1, format);

            outputGraphics.DrawLine(blackPen, _graphLeft - 2, _graphTop, _graphLeft - 2, _graphBottom);

            // draw y axis title
            outputGraphics.TranslateTransform(0, _graphTop + _graphHeight/ 2 );
            outputGraphics.RotateTransform(-90);

            outputGraphics.DrawString(this._yAxisTitle, this._axisTitleFont, axisTitleBrush, 0, 0, format);

            // reset the transformation matrix
            outputGraphics.ResetTransform();


            // Right-aligned so every y label ends 4 pixels left of the plot.
            format.Alignment = StringAlignment.Far;
            // draw tickmarks and axis labels
            for (i = 0; i < _yTickMarks.Length; i++) {
                float pos = _graphZero - _yTickMarks[i].pxDistance;

                if (_showYAxisLabels) {
                    outputGraphics.DrawString(_yTickMarks[i].Text, _axisLabelFont, axisLabelBrush,
                        _graphLeft - 4, pos - _axisLabelFont.Height / 2 - 1, format);
                }

                if (_showTickmarks) {
                    outputGraphics.DrawLine(blackPen, _graphLeft - 4, pos, _graphLeft - 2, pos);
                }
            }

            // draw X axis at zero
            outputGraphics.DrawLine(blackPen, _graphLeft - 2, _graphZero, _graphLeft + _graphWidth + 2, _graphZero);
            
            // draw x axis title
            format.Alignment = StringAlignment.Center;
            outputGraphics.DrawString(this._xAxisTitle, this._axisTitleFont, axisTitleBrush,
                    _graphLeft + _graphWidth / 2, this.Height - _axisTitleFont.Height - 2, format);

            int x = 0;
            int oY = 0;
            int nX = 0;
            int nY = -1;

            // for printing the largest y-axis string
            string largestYNum = value_string(_yExtent, numDecimalPlaces);
            
            // Array.Resize keeps the rectangles the same length as the data.
            Array.Resize(ref this._graphDataCoordinates, _data.Length);

            // draw the x axis tickmarks and labels, and calculate the data coordinates
            for (i = 0; i < _data.Length; i++)
            {
                // skip over any invalid data
                while (i < _data.Length) {
                    x = _graphLeft + _xTickMarks[i].pxDistance;

                    // Reset for every item because the rotated bar value branch switches the
                    // alignment to Near or Far.
                    format.Alignment = StringAlignment.Center;

                    if (_showTickmarks) {
                        outputGraphics.DrawLine(blackPen, x, _graphZero, x, _graphZero + 1);
                        if (this._xTickMarks[i].Major) {
                            outputGraphics.DrawLine(blackPen, x, _graphZero, x, _graphZero + 4);
                        }
                    }

                    if (this._xTickMarks[i].Major && _showXAxisLabels) {
                        outputGraphics.DrawString(_data[i].Label, _axisLabelFont, axisLabelBrush, (float)x, _graphZero + 5, format);
                    }

                    if (_data[i].Value != GraphValue.InvalidValue) {
                        // Value to pixel: with _graphHeight 150 and _yExtent 112, a value of 56
                        // lands 75 pixels above the x axis.
                        oY = (int)(_graphZero - (_data[i].Value * _graphHeight)/_yExtent);
                    } else {
                        _graphDataCoordinates[i].Width = 0;
                        _graphDataCoordinates[i].Height = 0;
                        oY = -1;
                        i++;
                    }

                    if (oY != -1)
                        break;
                }

                if (oY == -1)
                    break;

                // find the next valid data point
                int next = 1;
                while (i + next < _data.Length) {
                    if (_data[i + next].Value != GraphValue.InvalidValue) {
                        nX = _graphLeft + _xTickMarks[i + next].pxDistance;
                        nY = (int)(_graphZero - (_data[i + next].Value * _graphHeight) / _yExtent);
                        break;
                    }

                    nY = -1;
                    next++;
                }

                // The bar is centred on the tick, from the value down to the axis; values below
                // zero give a negative barHeight.
                if ((this._graphType & SmartGraphType.Bar) != 0) {
                    int bx = x - (int)(_barWidth / 2.0);
                    int barHeight = _graphZero - oY;

                    _graphDataCoordinates[i].X = bx;
                    _graphDataCoordinates[i].Y = oY;
                    _graphDataCoordinates[i].Width = _barWidth;
                    _graphDataCoordinates[i].Height = barHeight;

                    if (_showBarValues) {
                        string text = value_string(_data[i].Value, numDecimalPlaces);
                        // ClearType text only for the bar values; the default rendering is
                        // restored right after.
                        outputGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    
                        SizeF labelSize = outputGraphics.MeasureString(largestYNum, this._dataLabelFont);

                        if (labelSize.Width <= _barWidth * 1.1) {
                    
                            // Horizontal values sit just above positive bars and just below the
                            // end of negative ones.
                            if (barHeight >= 0) {
                                outputGraphics.DrawString(text, this._dataLabelFont, dataLabelBrush, bx + _barWidth / 2,
                                    _graphZero - barHeight - _dataLabelFont.Height + 1, format);
                            } else {
                                outputGraphics.DrawString(text, this._dataLabelFont, dataLabelBrush, bx + _barWidth / 2,
                                    _graphZero - barHeight - 1, format);
                            }
                        } else {
                        
                            // Rotated values start at the top of positive bars and run upwards
                            // (Near), or end at the far end of negative bars and run downwards
                            // (Far).
                            if (barHeight >= 0) {
                                outputGraphics.TranslateTransform(bx + (_barWidth - _dataLabelFont.Height) / 2, _graphZero - barHeight - 1);
                                format.Alignment = StringAlignment.Near;
                            } else {
                                outputGraphics.TranslateTransform(bx + (_barWidth - _dataLabelFont.Height) / 2, _graphZero - barHeight + 1);
                                format.Alignment = StringAlignment.Far;
                            }

                            outputGraphics.RotateTransform(-90);

                            outputGraphics.DrawString(text, this._dataLabelFont, dataLabelBrush, 0, 0, format);

                            outputGraphics.ResetTransform();
                        }

                        outputGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                    }
                } else {

                    // Dots get a square hit rectangle centred on the point.
                    if ((this._graphType & SmartGraphType.Dot) != 0) {
                        _graphDataCoordinates[i].X = x - this._dotRadius;
                        _graphDataCoordinates[i].Y = oY - this._dotRadius;
                        _graphDataCoordinates[i].Width = this._dotRadius * 2 ;
                        _graphDataCoordinates[i].Height = this._dotRadius * 2 ;
                    }

                    // draw the line to the next valid data point
                    if ((this._graphType & SmartGraphType.Line) != 0 && nY != -1) {
                        outputGraphics.DrawLine(linePen, x, oY, nX, nY);
                    }
                }
            }

            // draw all the dots or bars, not including any that have been highlighted
            for(int j=0; j<_data.Length; j++) {
                if(_data[j].Value != GraphValue.InvalidValue) {
                    if((this._graphType & SmartGraphType.Bar) != 0) {
                        this.draw_graph_bar(outputGraphics, this._graphDataCoordinates[j], false);
                    } else if((this._graphType & SmartGraphType.Dot) != 0) {
                        this.draw_graph_dot(outputGraphics, this._graphDataCoordinates[j], false);
                    }
                }
            }

            // draw the trendline

            Rectangle rect = new Rectangle(0, 0, 0, 0);
            this.draw_trendline(outputGraphics, rect);

            g.DrawImage(outputBitmap, 0, 0);

            // clean up the graphics
            outputBitmap.Dispose();
            outputGraphics.Dispose();
            blackPen.Dispose();
            brush.Dispose();
            titleBrush.Dispose();
            axisTitleBrush.Dispose();
            axisLabelBrush.Dispose();
            dataLabelBrush.Dispose();
            linePen.Dispose();
            format.Dispose();
        }

        // clears and redraws the graph
        protected void draw_graph() {
            // For redraws outside a paint event, drawing straight to a Graphics for the control's
            // surface.
            Graphics g = this.CreateGraphics();
            this.draw_graph(g);
            g.Dispose();
        }

        // returns the passed value as a formatted string
        protected string value_string(double value, int decimals) {
            
            // Builds a format such as "$" + "{0:f2}"; negatives are formatted from their absolute
            // value with the minus sign in front, so -3.5 becomes "-$3.50".
            string val = "";
            if(value >= 0) {
                val = String.Format(_dataSymbol + "{0:f" + decimals + "}", value);
            } else {
                val = String.Format("-" + _dataSymbol + "{0:f" + decimals + "}", -value);
            }

            return val;
        }

        /// <summary>
        /// Also called by draw_graph_bar under a clip, to repaint the background behind a single
        /// bar before it is redrawn.
        /// </summary>
        protected void draw_graph_background(Graphics g) {
            if (_showGridlines) {
                Color alt = this._alternatingBackgroundColor;
                Color col = this._backgroundColor;
                SolidBrush altBrush = new SolidBrush(alt);
                SolidBrush colBrush = new SolidBrush(col);
                Pen gridPen = new Pen(_gridlineColor);
                for (int i = 0; i < _yTickMarks.Length; i++) {
                    // Walks the ticks from the top down. Each tick except the bottom one starts a
                    // band of height _graphHeight / (ticks - 1) + 1, so 15 ticks over 150 pixels
                    // give bands of 11 pixels; the extra pixel covers rounding gaps.
                    int pos = _graphZero - this._yTickMarks[this._yTickMarks.Length - 1 - i].pxDistance;

                    if (i < _yTickMarks.Length - 1) {
                        Rectangle rect = new Rectangle(
                            this._graphLeft - 2,
                            pos,
                            this._graphWidth + 4,
                            this._graphHeight / (this._yTickMarks.Length - 1) + 1 );

                        // Bands alternate starting with BackgroundColor at the top and
                        // AlternatingBackgroundColor in the next band down.
                        if (i % 2 != 0) {
                            g.FillRectangle(altBrush, rect);
                        } else {
                            g.FillRectangle(colBrush, rect);
                        }
                    }

                    g.DrawLine(gridPen, _graphLeft - 2, pos, _graphRight + 2, pos);
                }

                // Vertical gridlines at the labelled items are added only for dot and line graphs.
                if ((this._graphType & SmartGraphType.Dot) != 0 || (this._graphType & SmartGraphType.Line) != 0) {
                    for (int i = 0; i < _xTickMarks.Length; i++) {
                        if (this._xTickMarks[i].Major) {
                            int x = this._graphLeft + this._xTickMarks[i].pxDistance;
                            g.DrawLine(gridPen, x, this._graphTop, x, this._graphBottom);
                        }
                    }
                }

                g.DrawLine(gridPen, _graphRight + 2, _graphTop, _graphRight + 2, _graphBottom);
                altBrush.Dispose();
                colBrush.Dispose();
                gridPen.Dispose();
            } else {
                Rectangle rect = new Rectangle(_graphLeft - 2, _graphTop, _graphWidth + 4, _graphHeight);
                SolidBrush brush = new SolidBrush(this._backgroundColor);
                g.FillRectangle(brush, rect);
                brush.Dispose();
            }

            if (_showGraphBorder) {
                g.DrawRectangle(Pens.Black, this._graphLeft - 2, this._graphTop, this._graphWidth + 4, this._graphHeight);
            }
        }

        // plot the trendline according to the curve data
        protected void draw_trendline(Graphics g, Rectangle rect)
        {
            // Draws nothing while hidden or with fewer than two samples.
            if (!_showTrendline)
                return;

            if (this._bestCurveData.Length < 2)
                return;

            // clip the segment being drawn
            if(rect.Width > 0)
            {
                // A given rectangle limits drawing to one item, so only the stretch covered by a
                // repainted bar or dot is restored; negative heights are normalized first. The
                // clip is left set on g afterwards.
                if(rect.Height >= 0)
                {
                    Rectangle clipRect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
                    g.SetClip(clipRect);
                }
                else
                {
                    Rectangle clipRect = new Rectangle(rect.X, rect.Y + rect.Height, rect.Width, -rect.Height);
                    g.SetClip(clipRect);
                }
            }
            else
            {
                Rectangle clipRect = new Rectangle(this._graphLeft, this._graphTop, this._graphWidth, this._graphHeight);
                g.SetClip(clipRect);
            }

            // Samples are spread from the centre of the first slot to the centre of the last,
            // matching the curve's x range of 1 to the item count. For width 215, spacing 21.5 and
            // 500 samples, xInc is 193.5 / 499, about 0.39 pixels.
            double xInc = (this._graphWidth - _xSpacing) / (this._bestCurveData.Length - 1);

            int nX = 0;
            int nY = 0;
            Pen pen = new Pen(this._trendlineColor, (float)this._trendlineLineSize);

            // draw all the lines between generated points
            for (int i = 0; i < this._bestCurveData.Length; i++)
            {

                int x = (int)(this._graphLeft + xInc * i + this._xSpacing / 2);
                int y = (int)(this._graphZero - this._bestCurveData[i].Value
                    * this._graphHeight / this._yExtent);

                // On the last sample nX and nY keep their values from the pass before, so the
                // final DrawLine has zero length.
                if (i < this._bestCurveData.Length - 1) {
                    nX = (int)(this._graphLeft + xInc * (i + 1) + this._xSpacing / 2);
                    nY = (int)(this._graphZero - this._bestCurveData[i + 1].Value
                        * this._graphHeight / this._yExtent);
                }

                g.DrawLine(pen, x, y, nX, nY);
            }
            pen.Dispose();
        }

        protected void draw_graph_bar(Graphics g, Rectangle rect, bool highlighted) {
            // Bars narrower than 2 pixels are not drawn.
            if (rect.Width < 2)
                return;

            bool flipped = false;
            // Corner radius is a fifth of the width, kept between 2 and 6; an 18 pixel bar gets 3.
            int arcCurve = rect.Width / 5;

            // round arc curvature to a size that looks reasonable, based on the bar width (pixels)
            if (arcCurve > 6)
                arcCurve = 6;

            if (arcCurve < 2)
                arcCurve = 2;

            // in order to draw bars that have negative values
            // an arc needs to be made that cannot have an ellipse with the same width and height
            // so the height has to be at least 1 pixel to allow an arc of radius arcCurve
            if (rect.Height < 0) {
                flipped = true;
                if (rect.Height > -2) {
                    // at least 1 pixel high - see comment above
                    rect.Y -= (rect.Height - 1);
                    rect.Height = -1;

                    // allow for the bar to be as narrow as 1 pixel
                    arcCurve = 1;
                }
            } else if (rect.Height < 2) {
                // at least 1 pixel high
                rect.Y += (rect.Height - 1);
                rect.Height = 1;

                // allow for the bar to be as narrow as 1 pixel
                arcCurve = 1;
            }

            // path is the outline. t1 covers the left 38% and t2 runs from 34% to the right edge,
            // so the two fills overlap and leave no gap between the light and dark parts.
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath t1 = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath t2 = new System.Drawing.Drawing2D.GraphicsPath();
            Brush bGr;

            // draw the bar, rounding off the top corners
            if (!flipped) {
                path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y + arcCurve);
                path.AddArc(rect.X, rect.Y, arcCurve * 2, arcCurve * 2, 180, 90);
                path.AddLine(rect.X + arcCurve, rect.Y, rect.X + rect.Width - arcCurve, rect.Y);
                path.AddArc(rect.X + rect.Width - arcCurve * 2, rect.Y, arcCurve * 2, arcCurve * 2, 270, 90);
                path.AddLine(rect.X + rect.Width, rect.Y + arcCurve, rect.X + rect.Width, rect.Y + rect.Height);
                path.CloseFigure();

                t1.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y + arcCurve);
                t1.AddArc(rect.X, rect.Y, arcCurve * 2, arcCurve * 2, 180, 90);
                t1.AddLine(rect.X + arcCurve, rect.Y, (int)(rect.X + rect.Width * 0.38), rect.Y);
                t1.AddLine((int)(rect.X + rect.Width * 0.38), rect.Y, (int)(rect.X + rect.Width * 0.38), rect.Y + rect.Height);
                t1.CloseFigure();

                t2.AddLine((int)(rect.X + rect.Width * 0.34), rect.Y + rect.Height, (int)(rect.X + rect.Width * 0.34), rect.Y);
                t2.AddLine((int)(rect.X + rect.Width * 0.34), rect.Y, rect.X + rect.Width - arcCurve, rect.Y);
                t2.AddArc(rect.X + rect.Width - arcCurve * 2, rect.Y, arcCurve * 2, arcCurve * 2, 270, 90);
                t2.AddLine(rect.X + rect.Width, rect.Y + arcCurve, rect.X + rect.Width, rect.Y + rect.Height);
                t2.CloseFigure();
            } else {
                // For flipped bars rect.Y is the far end below the axis, so the arcs are placed
                // above it with negative sweeps to round the lower corners.
                path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y - arcCurve);
                path.AddArc(rect.X, rect.Y - arcCurve * 2, arcCurve * 2, arcCurve * 2, 180, -90);
                path.AddLine(rect.X + arcCurve, rect.Y, rect.X + rect.Width - arcCurve, rect.Y);
                path.AddArc(rect.X + rect.Width - arcCurve * 2, rect.Y - arcCurve * 2, arcCurve * 2, arcCurve * 2, 90, -90);
                path.AddLine(rect.X + rect.Width, rect.Y - arcCurve, rect.X + rect.Width, rect.Y + rect.Height);
                path.CloseFigure();

                t1.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y - arcCurve);
                t1.AddArc(rect.X, rect.Y - arcCurve * 2, arcCurve * 2, arcCurve * 2, 180, -90);
                t1.AddLine(rect.X + arcCurve, rect.Y, (int)(rect.X + rect.Width * 0.38), rect.Y);
                t1.AddLine((int)(rect.X + rect.Width * 0.38), rect.Y, (int)(rect.X + rect.Width * 0.38), rect.Y + rect.Height);
                t1.CloseFigure();

                t2.AddLine((int)(rect.X + rect.Width * 0.34), rect.Y + rect.Height, (int)(rect.X + rect.Width * 0.34), rect.Y);
                t2.AddLine((int)(rect.X + rect.Width * 0.34), rect.Y, rect.X + rect.Width - arcCurve, rect.Y);
                t2.AddArc(rect.X + rect.Width - arcCurve * 2, rect.Y - arcCurve * 2, arcCurve * 2, arcCurve * 2, 90, -90);
                t2.AddLine(rect.X + rect.Width, rect.Y - arcCurve, rect.X + rect.Width, rect.Y + rect.Height);
                t2.CloseFigure();
            }

            Color defColor = _dataColor;
            if (highlighted) {
                defColor = _dataHighlightColor;
            }

            // Highlight colours move the base 25%, 15% and 10% of the way to 250 and the shade is
            // 20% darker. SteelBlue (70, 130, 180) gives a start of (115, 160, 197) and a shade of
            // (56, 104, 144).
            int rHi = (int)(defColor.R + (250 - defColor.R) * 0.25);
            int gHi = (int)(defColor.G + (250 - defColor.G) * 0.25);
            int bHi = (int)(defColor.B + (250 - defColor.B) * 0.25);

            int rLo = (int)(defColor.R + (250 - defColor.R) * 0.15);
            int gLo = (int)(defColor.G + (250 - defColor.G) * 0.15);
            int bLo = (int)(defColor.B + (250 - defColor.B) * 0.15);

            int rS1 = (int)(defColor.R + (250 - defColor.R) * 0.1);
            int gS1 = (int)(defColor.G + (250 - defColor.G) * 0.1);
            int bS1 = (int)(defColor.B + (250 - defColor.B) * 0.1);

            int rS2 = (int)(defColor.R - defColor.R * 0.2);
            int gS2 = (int)(defColor.G - defColor.G * 0.2);
            int bS2 = (int)(defColor.B - defColor.B * 0.2);

            Color start = Color.FromArgb(rHi, gHi, bHi);
            Color end = Color.FromArgb(rLo, gLo, bLo);
            Color s1 = Color.FromArgb(rS1, gS1, bS1);
            Color s2 = Color.FromArgb(rS2, gS2, bS2);

            // prevent the left of a normal rectangle being drawn onto a flipped rectangle
            if (!flipped) {
                // Clips to the bar plus one pixel of width so the background repaint below only
                // covers this bar's area. The clip is left set on g afterwards.
                Rectangle clipRect = new Rectangle(rect.X, rect.Y, rect.Width + 1, rect.Height);
                g.SetClip(clipRect);
            } else {
                Rectangle clipRect = new Rectangle(rect.X, rect.Y + rect.Height, rect.Width + 1, -rect.Height + 1);
                g.SetClip(clipRect);
            }

            // draw the background in, since this may clip our bar drawing
            draw_graph_background(g);

            // draw the bars with a bit of shine to make them look nice

            bGr = new System.Drawing.Drawing2D.LinearGradientBrush(rect, start, end,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

            // The left part goes from the lighter start to end colour; the right part from s1 to
            // the darker s2, giving the bar its shine.
            g.FillPath(bGr, t1);
            bGr.Dispose();

            bGr = new System.Drawing.Drawing2D.LinearGradientBrush(rect, s1, s2,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

            g.FillPath(bGr, t2);
            bGr.Dispose();

            Pen pen = new Pen(_dataOutlineColor, 1.5f);
            g.DrawPath(pen, path);
            pen.Dispose();
            path.Dispose();
            t1.Dispose();
            t2.Dispose();
        }

        /// <summary>
        /// Clips to the dot's ellipse widened by a pen of 0.92 + DotRadius / 22 pixels, then clears
        /// that area to the control's BackColor so the previous dot and its anti-aliased rim are
        /// erased before redrawing. The clip is left set on g afterwards.
        /// </summary>
        protected void draw_graph_dot(Graphics g, Rectangle rect, bool highlighted) {
            // prevent the left of a normal ellipse being drawn onto a cropped ellipse
            System.Drawing.Drawing2D.GraphicsPath elliClip = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle clipRect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
            elliClip.AddEllipse(clipRect);
            g.SetClip(elliClip);

            Pen clipPen = new Pen(Color.Black, (float)(0.92 + this._dotRadius / 22.0));
            elliClip.Widen(clipPen);
            clipPen.Dispose();
            g.SetClip(elliClip, System.Drawing.Drawing2D.CombineMode.Union);
            g.Clear(this.BackColor);

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddEllipse(rect);

            Color base_color = _dataColor;
            if (highlighted) {
                base_color = _dataHighlightColor;
            }

            // Reads the red, green and blue bytes from the packed ARGB value.
            int r = (base_color.ToArgb() >> 16) & 0xff;
            int g1 = (base_color.ToArgb() >> 8) & 0xff;
            int b = (base_color.ToArgb() >> 0) & 0xff;

            // The centre colour moves a quarter of the way to white: SteelBlue (70, 130, 180)
            // gives (116, 161, 198).
            Color start = Color.FromArgb(r + ((255 - r) / 4), g1 + ((255 - g1) / 4), b + ((255 - b) / 4));

            // draws the dot with a shine 
            System.Drawing.Drawing2D.PathGradientBrush pthGrBrush = new System.Drawing.Drawing2D.PathGradientBrush(path);
            // The path gradient shades from the light centre to the base colour at the rim.
            pthGrBrush.CenterColor = start;
            Color[] colors = new Color[1] { base_color };
            pthGrBrush.SurroundColors = colors;
            g.FillPath(pthGrBrush, path);
            pthGrBrush.Dispose();

            Pen pen = new Pen(_dataOutlineColor, 1.5f);
            g.DrawPath(pen, path);
            pen.Dispose();
            path.Dispose();
            elliClip.Dispose();
        }
    }
}
