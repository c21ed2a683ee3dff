/*
 * Lets the user build the ordered column list and the delimiter of an import or export template,
 * then saves it through the import/export service. Navigation parameters arrive as JSON in the
 * intent. The instrument type picks an optical or a GNSS column set, and the stored template
 * decides which columns start in the selected grid and which stay in the available list. Columns
 * move between the two by tapping a list item, by dragging a grid cell onto another cell to
 * reorder it, or by dragging it onto the list to remove it. OK maps the spinner text back to a
 * delimiter key, checks the required import columns and returns Result.Ok.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.ImportExport;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using GridLayout = Android.Support.V7.Widget.GridLayout;

namespace App.Droid.Activities
{
    [Activity(Label = "ImportExportCustomizationActivity", ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden |
                               ConfigChanges.Locale | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom")]
    public class ImportExportCustomizationActivity : AtomBaseActivity
    {
        /// <summary>
        /// Spinner showing the localized delimiter names in DelimiterItems; its selected text is
        /// held in SelectedDelimiterItems.
        /// </summary>
        private Spinner delimiter;
        private TextView reorderText;
        private GridLayout gridLayout;
        private TextView dropDeleteText;
        private View divider;
        private ListView list;
        private Button ok;

        /// <summary>
        /// Position of the dragged column in both strList and the grid; it is updated after every
        /// move so that successive drag steps start from the cell's current slot.
        /// </summary>
        private int fromIndex;
        /// <summary>
        /// Position of the cell the drag has just entered, found from that cell's button text.
        /// </summary>
        private int toIndex;

        private List<string> delimiterItems = new List<string>();
        /// <summary>
        /// Localized delimiter names in spinner order; InitFields fills it through the
        /// CollectionView helpers together with delimiterAdapter, so the list and the adapter
        /// change together.
        /// </summary>
        public List<string> DelimiterItems
        {
            get
            {
                return delimiterItems;
            }
            set
            {
                delimiterItems = value;
            }
        }

        private ArrayAdapter<string> delimiterAdapter;

        private ListViewTextImageWithNameAdapter listAdapter;

        /// <summary>
        /// Selected columns in export/import order. Every change to it is paired with the same
        /// change to gridLayout's children, so index i here is grid child i; GetIndex, the drag
        /// handlers and list_Drag depend on that.
        /// </summary>
        private List<TextName> strList;

        /// <summary>
        /// Columns not yet selected, shown in the available list through listAdapter; a column
        /// lives either here or in strList, never in both.
        /// </summary>
        private List<TextImageWithName> addListInfo;

        private Dictionary<string, int> delimiterDic; //Delimiter's id in strings.xml (resource)
        /// <summary>
        /// Localized text of the chosen delimiter, not the delimiter key; ok_Click turns it back
        /// into a key through delimiterDic.
        /// </summary>
        private string selectedDelimiterItems;
        public string SelectedDelimiterItems
        {
            get
            {
                return selectedDelimiterItems;
            }
            set
            {
                // The value is stored only when SetSpinnerSelection returns true for the index
                // found for it, so a text the spinner cannot select leaves the previous selection
                // in place.
                if (delimiter.SetSpinnerSelection(DelimiterItems.GetConstIndex(value)))
                {
                    selectedDelimiterItems = value;
                }
            }
        }

        private Dictionary<string, int> nameIdDic; //ColName and id in strings.xml(resource)

        /// <summary>
        /// Stored template being edited; ok_Click overwrites its delimiter and columns and hands it
        /// back to the service.
        /// </summary>
        private ImportExportCustomizePoco template;

        /// <summary>
        /// Navigation parameters decoded from the intent: import or export, operation type, the
        /// preset column list for ROADS_TORA and the activity to return to.
        /// </summary>
        ImportExportCustomizationParam param;
        /// <summary>
        /// Chooses the optical or GNSS column set and which stored template is loaded and saved.
        /// </summary>
        PositionInstrumentType instrumentType;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.AG_ImportExportCustomize);
        }

        protected override void Initialize()
        {
            // param is decoded before base.Initialize so that FindViews, InitConfig and the other
            // overrides that read param.type or param.importExport can use it.
            param = Newtonsoft.Json.JsonConvert.DeserializeObject<ImportExportCustomizationParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                // The title reads import or export customization, depending on param.importExport,
                // and is shown with the active job.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(param.importExport == ImportExport.Import ? Resource.String.str_importCustomize : Resource.String.str_exportCustomize), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents() { }

        protected override void DestroyObjects() { }

        protected override void FindViews()
        {
            delimiter = viewList.FindViewById<Spinner>(this, Resource.Id.delimiter);
            // The adapter created here is the one InitFields fills, so FindViews must have run
            // before InitFields adds the delimiter names.
            delimiterAdapter = new ArrayAdapter<string>(this, Resource.Layout.AG_MyTitleText, DelimiterItems);
            delimiterAdapter.SetDropDownViewResource(Resource.Layout.AG_MyDropDown);
            delimiter.Adapter = delimiterAdapter;

            reorderText = viewList.FindViewById<TextView>(this, Resource.Id.reorder_text);
            dropDeleteText = viewList.FindViewById<TextView>(this, Resource.Id.drop_delete_text);
            divider = viewList.FindViewById<View>(this, Resource.Id.divider);
            gridLayout = viewList.FindViewById<GridLayout>(this, Resource.Id.grid_layout);
            list = viewList.FindViewById<ListView>(this, Resource.Id.list_select_import_export_col);
            ok = viewList.FindViewById<Button>(this, Resource.Id.ok);

            // For ROADS_TORA the delimiter row, the available list, OK, the hint texts and the
            // divider are hidden, so only the grid of columns from param.template stays visible.
            if (param.type == OperationType.ROADS_TORA)
            {
                ((View)delimiter.Parent).Visibility = ViewStates.Gone;
                list.Visibility = ViewStates.Gone;
                ok.Visibility = ViewStates.Gone;
                reorderText.Visibility = ViewStates.Gone;
                dropDeleteText.Visibility = ViewStates.Gone;
                divider.Visibility = ViewStates.Gone;
            }
        }

        protected override void InitFields()
        {
            // Maps each delimiter key to its string resource; the four entries are added to
            // DelimiterItems in the same order, so spinner position 0 is comma.
            delimiterDic = new Dictionary<string, int>
            {
                {global::Utils.Pcl.Delimiter.comma,Resource.String.comma},
                {global::Utils.Pcl.Delimiter.blank,Resource.String.blank},
                {global::Utils.Pcl.Delimiter.tab,Resource.String.tab},
                {global::Utils.Pcl.Delimiter.semicolon,Resource.String.semicolon}
            };
            DelimiterItems.CollectionViewClear(delimiterAdapter);
            DelimiterItems.CollectionViewAdd(delimiterAdapter, Resources.GetString(Resource.String.comma));
            DelimiterItems.CollectionViewAdd(delimiterAdapter, Resources.GetString(Resource.String.blank));
            DelimiterItems.CollectionViewAdd(delimiterAdapter, Resources.GetString(Resource.String.tab));
            DelimiterItems.CollectionViewAdd(delimiterAdapter, Resources.GetString(Resource.String.semicolon));

            // Read once here; InitConfig and ok_Click reuse it to address the same stored
            // template.
            instrumentType = PlateauService.utilService.GetInstrumentType();

            strList = new List<TextName>();
            // Both branches share name, code, grid and geographic coordinates and date/time. The
            // optical set adds angle, distance, height and scale columns, and the other set adds
            // precision, PDOP and solution columns. Every addListInfo entry takes its text id from
            // nameIdDic, so a key missing from the dictionary would throw here.
            if (instrumentType == PositionInstrumentType.Optical_Instrument)
            {
                nameIdDic = new Dictionary<string, int>()
                {
                    {ImportExportColName.Name,Resource.String.str_name},
                    {ImportExportColName.Code,Resource.String.str_code},
                    {ImportExportColName.North,Resource.String.str_north},
                    {ImportExportColName.East,Resource.String.str_easting},
                    {ImportExportColName.Elevation,Resource.String.str_elevation},
                    {ImportExportColName.Latitude, Resource.String.str_latitude },
                    {ImportExportColName.Longitude, Resource.String.str_longitude },
                    {ImportExportColName.Height, Resource.String.str_height },
                    {ImportExportColNameOptical.HA,Resource.String.str_ha},
                    {ImportExportColNameOptical.VA,Resource.String.str_va},
                    {ImportExportColNameOptical.SD,Resource.String.str_sd},
                    {ImportExportColNameOptical.InstrumentHeight,Resource.String.str_instrument_height},
                    {ImportExportColNameOptical.TargetHeight,Resource.String.str_target_height},
                    {ImportExportColNameOptical.ScaleFactor,Resource.String.str_scaleFactor},
                    {ImportExportColName.DateTime,Resource.String.str_dateTime}
                };

                addListInfo = new List<TextImageWithName>
                {
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Name, textId = nameIdDic[ImportExportColName.Name]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Code, textId = nameIdDic[ImportExportColName.Code]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.North, textId = nameIdDic[ImportExportColName.North]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.East, textId = nameIdDic[ImportExportColName.East]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Elevation, textId = nameIdDic[ImportExportColName.Elevation]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Latitude, textId = nameIdDic[ImportExportColName.Latitude]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Longitude, textId = nameIdDic[ImportExportColName.Longitude]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Height, textId = nameIdDic[ImportExportColName.Height]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameOptical.HA, textId = nameIdDic[ImportExportColNameOptical.HA]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameOptical.VA, textId = nameIdDic[ImportExportColNameOptical.VA]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameOptical.SD, textId = nameIdDic[ImportExportColNameOptical.SD]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameOptical.InstrumentHeight, textId = nameIdDic[ImportExportColNameOptical.InstrumentHeight]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameOptical.TargetHeight, textId = nameIdDic[ImportExportColNameOptical.TargetHeight]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameOptical.ScaleFactor, textId = nameIdDic[ImportExportColNameOptical.ScaleFactor]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.DateTime, textId = nameIdDic[ImportExportColName.DateTime]}, imageId = Resource.Mipmap.move_dot }
                };
            }
            else
            {
                nameIdDic = new Dictionary<string, int>()
                {
                    {ImportExportColName.Name,Resource.String.str_name},
                    {ImportExportColName.Code,Resource.String.str_code},
                    {ImportExportColName.North,Resource.String.str_north},
                    {ImportExportColName.East,Resource.String.str_easting},
                    {ImportExportColName.Elevation,Resource.String.str_elevation},
                    {ImportExportColName.Latitude, Resource.String.str_latitude },
                    {ImportExportColName.Longitude, Resource.String.str_longitude },
                    {ImportExportColName.Height, Resource.String.str_height },
                    {ImportExportColNameGnss.H_Precision,Resource.String.str_h_precision },
                    {ImportExportColNameGnss.V_Precision,Resource.String.str_v_precision },
                    {ImportExportColNameGnss.PDOP,Resource.String.str_pdop },
                    {ImportExportColNameGnss.Solution,Resource.String.str_solution },
                    {ImportExportColName.DateTime,Resource.String.str_dateTime}
                };

                addListInfo = new List<TextImageWithName>
                {
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Name, textId = nameIdDic[ImportExportColName.Name]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Code, textId = nameIdDic[ImportExportColName.Code]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.North, textId = nameIdDic[ImportExportColName.North]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.East, textId = nameIdDic[ImportExportColName.East]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Elevation, textId = nameIdDic[ImportExportColName.Elevation]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Latitude, textId = nameIdDic[ImportExportColName.Latitude]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Longitude, textId = nameIdDic[ImportExportColName.Longitude]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.Height, textId = nameIdDic[ImportExportColName.Height]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameGnss.H_Precision, textId = nameIdDic[ImportExportColNameGnss.H_Precision]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameGnss.V_Precision, textId = nameIdDic[ImportExportColNameGnss.V_Precision]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameGnss.PDOP, textId = nameIdDic[ImportExportColNameGnss.PDOP]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColNameGnss.Solution, textId = nameIdDic[ImportExportColNameGnss.Solution]}, imageId = Resource.Mipmap.move_dot },
                    new TextImageWithName{ textName = new TextName{name = ImportExportColName.DateTime, textId = nameIdDic[ImportExportColName.DateTime]}, imageId = Resource.Mipmap.move_dot }
                };
            }
        }

        protected override void InitConfig()
        {
            try
            {
                List<string> colNameRenameList;
                // ROADS_TORA takes its column order straight from the navigation parameters and
                // never touches the stored template or the delimiter.
                if (param.type == OperationType.ROADS_TORA)
                {
                    colNameRenameList = param.template;
                }
                else
                {
                    // Selecting the first name first gives the spinner a defined choice before the
                    // template's own delimiter replaces it.
                    if (DelimiterItems.Count > 0)
                    {
                        SelectedDelimiterItems = DelimiterItems[0];
                    }
                    // Templates are stored per direction and per instrument kind, so import and
                    // export keep separate column lists.
                    template = PlateauService.importExportService.GetCustomizeTemplate(param.importExport == ImportExport.Import, instrumentType == PositionInstrumentType.Optical_Instrument);
                    // With no stored template a new one starts with the first delimiter and no
                    // columns, so every column is offered in the available list.
                    if (template == null)
                    {
                        template = new ImportExportCustomizePoco
                        {
                            Delimiter = global::Utils.Pcl.Delimiter.comma,
                            ImportExportColNameList = new List<string>()
                        };
                    }
                    // A stored delimiter that is not one of the four keys makes this lookup throw;
                    // the catch below logs it, and the grid and the available list are then left
                    // unfilled.
                    SelectedDelimiterItems = Resources.GetString(delimiterDic[template.Delimiter]);
                    colNameRenameList = template.ImportExportColNameList;
                }
                // Each template name is moved from the available list into strList only if it is
                // still there. Unknown names are dropped, and a repeated name is kept once because
                // its second search finds nothing. For example, a template of Name, Code and Name
                // gives strList Name then Code.
                foreach (var item in colNameRenameList)
                {
                    bool move = false;
                    for (int i = 0; i < addListInfo.Count; i++)
                    {
                        if (addListInfo[i].textName.name == item)
                        {
                            addListInfo.RemoveAt(i);
                            move = true;
                            break;
                        }
                    }
                    if (move)
                    {
                        strList.Add(new TextName { name = item, textId = nameIdDic[item] });
                    }
                }

                // Grid cells are created in strList order, which sets up the index match between
                // strList and the grid.
                foreach (var item in strList)
                {
                    AddItem(item);
                }
                // The adapter is given addListInfo itself, so later Add and RemoveAt calls show up
                // after NotifyDataSetChanged.
                listAdapter = new ListViewTextImageWithNameAdapter(this, addListInfo);
                list.Adapter = listAdapter;
            }
            catch (System.Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        /// <summary>
        /// Appends one grid cell for a column: a button with the column's localized text inside a
        /// drop-target layout. The button's touch handler starts drags and the layout's drag
        /// handler reorders cells.
        /// </summary>
        private void AddItem(TextName textName)
        {
            var button = (Button)LayoutInflater.Inflate(Resource.Layout.AG_ImportExportFieldForDrag, null);
            button.Touch += button_Touch;
            button.Text = Resources.GetString(textName.textId);

            var linearLayout = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.AG_ImportExportColForDrag, null);
            linearLayout.Drag += layout_Drag;
            // -1 is MATCH_PARENT, so the button fills its cell.
            linearLayout.AddView(button, new LinearLayout.LayoutParams(-1, -1));

            // Zero width with column weight 1 and an undefined start makes cells share the row
            // width equally; height and margins are in pixels.
            var columnType = new GridLayout.LayoutParams
            {
                Width = 0,
                Height = 80,
                ColumnSpec = GridLayout.InvokeSpec(int.MinValue, 1f)
            };
            columnType.TopMargin = 5;
            columnType.BottomMargin = 5;
            columnType.LeftMargin = 5;
            columnType.RightMargin = 5;
            gridLayout.AddView(linearLayout, columnType);
        }

        private void button_Touch(object sender, View.TouchEventArgs e)
        {
            var button = (Button)sender;
            var layout = (ViewGroup)button.Parent;
            // A move gesture starts a drag whose local state is the button itself, which
            // layout_Drag and list_Drag read back. The cell gets a dashed border and the button is
            // hidden while its shadow is dragged.
            if (e.Event.Action == MotionEventActions.Move)
            {
                var data = ClipData.NewPlainText(string.Empty, string.Empty);
                var shdowBuilder = new View.DragShadowBuilder(button);
                // StartDragAndDrop exists from API 24 (N); older devices use StartDrag, which
                // takes the same arguments.
                if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.N)
                {
                    button.StartDragAndDrop(data, shdowBuilder, button, 0);
                }
                else
                {
                    button.StartDrag(data, shdowBuilder, button, 0);
                }
                button.Visibility = ViewStates.Invisible;
                layout.SetBackgroundResource(Resource.Drawable.border_green_dashed);
                // The index is found by the button's text, which matches strList order because
                // cells were created from it.
                fromIndex = GetIndex(button.Text);
            }
            else if (e.Event.Action == MotionEventActions.Up)
            {
                // Lifting the finger without a drag shows the button again.
                button.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Handles a drag passing over a grid cell: entering another cell moves the dragged cell to
        /// that cell's slot, and the end of the drag restores the button and a solid border.
        /// </summary>
        private void layout_Drag(object sender, View.DragEventArgs e)
        {
            var button = (Button)(View)e.Event.LocalState;
            var layout = (ViewGroup)button.Parent;
            var targetLayout = (LinearLayout)sender;

            if (e.Event.Action == DragAction.Started)
            {
                return;
            }
            else if (e.Event.Action == DragAction.Entered)
            {
                // Entering the dragged button's own cell does nothing.
                if (layout != targetLayout)
                {
                    toIndex = GetIndex(((Button)targetLayout.GetChildAt(0)).Text);

                    // The view at fromIndex is the dragged cell itself, so it is taken out and put
                    // back at toIndex, and strList gets the same move. For example, with Name,
                    // Code, North and Name dragged onto North: fromIndex 0 and toIndex 2; removing
                    // gives Code, North, and inserting at 2 gives Code, North, Name.
                    gridLayout.RemoveViewAt(fromIndex);
                    gridLayout.AddView(layout, toIndex);

                    TextName name = strList[fromIndex];
                    strList.RemoveAt(fromIndex);
                    strList.Insert(toIndex, name);
                    // Further Entered events start from the cell's new slot.
                    fromIndex = toIndex;
                    return;
                }
            }
            else if (e.Event.Action == DragAction.Exited)
            {
                return;
            }
            else if (e.Event.Action == DragAction.Drop)
            {
                return;
            }
            else if (e.Event.Action == DragAction.Ended)
            {
                // Ended comes at the end of every drag, whether it was dropped on a cell, on the
                // list or elsewhere.
                button.Visibility = ViewStates.Visible;
                layout.SetBackgroundResource(Resource.Drawable.border_green);
            }
        }

        protected override void InitViews()
        {
            // Handlers are attached here, after the fields and lists they use have been built.
            delimiter.ItemSelected += delimiter_ItemSelected;
            list.ItemClick += list_ItemClick;
            list.Drag += list_Drag;
            ok.Click += ok_Click;
        }

        private void delimiter_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Only a position different from the spinner's Tag updates the selection; any
                // exception is logged and the selection stays as it was.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedDelimiterItems = DelimiterItems[e.Position];
                }
            }
            catch (System.Exception o)
            {
                this.Logger().Error(o.ToString());
            }
        }

        /// <summary>
        /// Dropping a grid cell onto the available list removes that column from the selection and
        /// appends it to the end of the list.
        /// </summary>
        private void list_Drag(object sender, View.DragEventArgs e)
        {
            if (e.Event.Action == DragAction.Drop)
            {
                var button = (Button)(View)e.Event.LocalState;
                var text = button.Text;
                fromIndex = GetIndex(text);
                // The entry is copied back before strList.RemoveAt, because the copy reads
                // strList[fromIndex].
                addListInfo.Add(new TextImageWithName { textName = new TextName { name = strList[fromIndex].name, textId = nameIdDic[strList[fromIndex].name] }, imageId = Resource.Mipmap.move_dot });
                listAdapter.NotifyDataSetChanged();
                // The grid cell and the strList entry are removed at the same index to keep both
                // in step.
                gridLayout.RemoveViewAt(fromIndex);
                strList.RemoveAt(fromIndex);
            }
        }

        private void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The cell is built before RemoveAt, while the entry still exists; both the grid and
            // strList append at the end, so their order stays matched.
            AddItem(addListInfo[e.Position].textName);

            strList.Add(addListInfo[e.Position].textName);
            addListInfo.RemoveAt(e.Position);
            listAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns the position in strList of the column whose localized text equals text, or -1 if
        /// none does; with two equal texts the first one wins.
        /// </summary>
        private int GetIndex(string text)
        {
            return strList.Select(x => { return Resources.GetString(x.textId); }).ToList<string>().IndexOf(text);
        }

        private void ok_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The spinner text is matched against each delimiter's localized text to find its
                // key; with no match the template keeps its previous delimiter.
                foreach (var item in delimiterDic)
                {
                    if (SelectedDelimiterItems == Resources.GetString(item.Value))
                    {
                        template.Delimiter = item.Key;
                    }
                }

                // Column names are saved in on-screen order.
                template.ImportExportColNameList = strList.Select(x => { return x.name; }).ToList<string>();

                // An import template must contain Name and one full coordinate triple: North, East
                // and Elevation, or Latitude, Longitude and Height. For example, Name, North, East
                // and Height fails both triples and shows the coordinate alert without saving.
                if (param.importExport == ImportExport.Import)
                {
                    if (!template.ImportExportColNameList.Contains(ImportExportColName.Name))
                    {
                        this.AlertOK(Resource.String.error_required_name);
                        return;
                    }
                    if (!(template.ImportExportColNameList.Contains(ImportExportColName.North) && template.ImportExportColNameList.Contains(ImportExportColName.East) && template.ImportExportColNameList.Contains(ImportExportColName.Elevation)) &&
                        !(template.ImportExportColNameList.Contains(ImportExportColName.Latitude) && template.ImportExportColNameList.Contains(ImportExportColName.Longitude) && template.ImportExportColNameList.Contains(ImportExportColName.Height)))
                    {
                        this.AlertOK(Resource.String.error_required_m_l_h);
                        return;
                    }
                }

                // The template is saved under the same direction and instrument key it was loaded
                // with, and the result intent names param.typeActivity.
                PlateauService.importExportService.SetCustomizeTemplate(template, param.importExport == ImportExport.Import, instrumentType == PositionInstrumentType.Optical_Instrument);
                var intent = new Intent(this, param.typeActivity);

                SetResult(Result.Ok, intent);
                Close();
            }
            catch (System.Exception excep)
            {
                this.Logger().Error(excep.ToString());
            }
        }
    }
}
