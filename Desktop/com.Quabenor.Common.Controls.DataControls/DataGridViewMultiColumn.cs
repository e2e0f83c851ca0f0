/*
 * Defines a DataGridView column whose new cells come from a DataGridViewMultiCell template and
 * which carries appearance settings for text and button rendering. The settings form a tree:
 * CellPropertiesType holds one text set and one button set, and the button set holds four
 * per-state PropertiesType objects plus four margins. Each level has a Clone that clones its
 * children, so a copy taken at the top shares no mutable objects with its source.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace com.Quabenor.Common.Controls.DataControls
{
    public class DataGridViewMultiColumn : DataGridViewColumn
    {
        /// <summary>
        /// The setter is private, so the list object is fixed after construction; callers change
        /// its contents, not the reference.
        /// </summary>
        public List<DataGridViewMultiCell.ViewType> ShowCursorViewTypeList { get; private set; }

        public CellPropertiesType CellProperties { get; set; }

        public DataGridViewMultiColumn()
        {
            ShowCursorViewTypeList = new List<DataGridViewMultiCell.ViewType>();
            CellProperties = new CellPropertiesType();
            // Setting CellTemplate gives rows added to the grid DataGridViewMultiCell instances
            // for this column.
            CellTemplate = new DataGridViewMultiCell();
        }

        public class CellPropertiesType
        {
            public TextCellPropertiesType TextCellProperties { get; set; }
            public ButtonCellPropertiesType ButtonCellProperties { get; set; }

            /// <summary>
            /// Both child objects start with their own defaults, so a new instance has no null
            /// children unless a caller assigns null.
            /// </summary>
            public CellPropertiesType()
            {
                TextCellProperties = new TextCellPropertiesType();
                ButtonCellProperties = new ButtonCellPropertiesType();
            }

            /// <summary>
            /// Builds a new instance whose constructor defaults are then replaced by clones of the
            /// two children. A null child makes this throw.
            /// </summary>
            public CellPropertiesType Clone()
            {
                return new CellPropertiesType
                           {
                               TextCellProperties = TextCellProperties.Clone(),
                               ButtonCellProperties = ButtonCellProperties.Clone()
                           };
            }
        }

        public class ButtonCellPropertiesType
        {
            /// <summary>
            /// Holds one appearance set per button state: normal, hover, pressed and disabled.
            /// </summary>
            public PropertiesType NormalProperties { get; set; }
            public PropertiesType HoverProperties { get; set; }
            public PropertiesType PressedProperties { get; set; }
            public PropertiesType DisabledProperties { get; set; }

            public int LeftMargin { get; set; }
            public int RightMargin { get; set; }
            public int TopMargin { get; set; }
            public int BottomMargin { get; set; }

            public ButtonCellPropertiesType()
            {
                NormalProperties = new PropertiesType();
                HoverProperties = new PropertiesType();
                PressedProperties = new PropertiesType();
                DisabledProperties = new PropertiesType();

                LeftMargin = 30;
                RightMargin = 30;
                TopMargin = 2;
                BottomMargin = 3;
            }

            /// <summary>
            /// Each state object is cloned and the margins are ints, so changing the copy leaves
            /// the source unchanged.
            /// </summary>
            public ButtonCellPropertiesType Clone()
            {
                return new ButtonCellPropertiesType
                           {
                               NormalProperties = NormalProperties.Clone(),
                               HoverProperties = HoverProperties.Clone(),
                               PressedProperties = PressedProperties.Clone(),
                               DisabledProperties = DisabledProperties.Clone(),
                               LeftMargin = LeftMargin,
                               RightMargin = RightMargin,
                               TopMargin = TopMargin,
                               BottomMargin = BottomMargin
                           };
            }

            public class PropertiesType
            {
                public Color TextColor { get; set; }

                public Color ButtonColor { get; set; }

                public Color GradientStartColor { get; set; }
                public Color GradientEndColor { get; set; }
                public bool UseGradient { get; set; }

                public bool UseRoundCorners { get; set; }

                /// <summary>
                /// The defaults give white text on solid blue with round corners. The gradient runs
                /// from blue to light blue, but UseGradient starts false.
                /// </summary>
                public PropertiesType()
                {
                    TextColor = Color.White;
                    ButtonColor = Color.Blue;
                    UseGradient = false;
                    GradientStartColor = Color.Blue;
                    GradientEndColor = Color.LightBlue;
                    UseRoundCorners = true;
                }

                /// <summary>
                /// Every member is a Color struct or a bool, so copying each one yields a fully
                /// independent object.
                /// </summary>
                public PropertiesType Clone()
                {
                    return new PropertiesType
                               {
                                   TextColor = TextColor,
                                   ButtonColor = ButtonColor,
                                   GradientStartColor = GradientStartColor,
                                   GradientEndColor = GradientEndColor,
                                   UseGradient = UseGradient,
                                   UseRoundCorners = UseRoundCorners
                               };
                }
            }
        }

        /// <summary>
        /// Holds the normal and hover text colors, both black by default.
        /// </summary>
        public class TextCellPropertiesType
        {
            public Color ForeColor { get; set; }
            public Color HoverForeColor { get; set; }

            public TextCellPropertiesType()
            {
                ForeColor = Color.Black;
                HoverForeColor = Color.Black;
            }

            public TextCellPropertiesType Clone()
            {
                return new TextCellPropertiesType
                           {
                               ForeColor = ForeColor,
                               HoverForeColor = HoverForeColor
                           };
            }
        }
    }
}
