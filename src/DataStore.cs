/*
 * Gathers lot records and document attributes from the objects selected in the Ingeo application,
 * and holds the user settings used to draw two plan images and to build Word and XML output. The
 * constructor reads the active layer ID and then loads settings from the user profile and the
 * registry. It then builds lots from the selection, looks up the Kvartal and TZ objects crossing
 * the first selected object, and finally creates two PlanMaker instances. This order matters:
 * LoadLots reads the field names that LoadParams sets, and the PlanMaker constructors parse the
 * sizes loaded there. SaveParams writes the settings back to the same two stores.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ingeo;
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace SchemaMaker
{
    [ComVisible(false)]
    public class DataStore
    {
        public string DocType { get; set; }
        public string DocNumber { get; set; }
        public string DocName { get; set; }
        public string DocDate { get; set; }
        public string DocOrgan{ get; set; }

        public string Kvartal { get; set; }

        public string CoordSystem { get; set; }

        public string KPTNumber { get; set; }
        public string KPTName { get; set; }

        public string KNField { get; set; }
        public string PrevNumbersField { get; set; }
        public string AddressNoteField { get; set; }
        public string TZNumberField { get; set; }
        public string TZNameField { get; set; }
        public string UtilField { get; set; }
        public string CatField { get; set; }

       
        
        public string Width1 { get; set; }
        public string Width2 { get; set; }

        public string Height1 { get; set; }
        public string Height2 { get; set; }

        public string Res { get; set; }

        public string MinScale1 { get; set; }
        public string MinScale2 { get; set; }

        public string LineWidth1 { get; set; }
        public int LineColor1 { get; set; }



        public string TemplateName { get; set; }
        public string Key { get; set; }


        public int FormMethod { get; set; }

        public string FragmentScale { get; set; }
        public string FragmentWidth { get; set; }
        public string FragmentHeight { get; set; }
        public string FragmentOverlap { get; set; }
        
        /// <summary>
        /// Gives "map name/layer name" for kvartal_layer, or an empty string when the ID is unset
        /// or not in the active database.
        /// </summary>
        public string KvartalLayerName
        {
            get
            {
                return GetLayerName(kvartal_layer);
            }
        }
        public string PDFName { get; set; }
       
        /// <summary>
        /// Layer ID read from the user profile key KvartalLayer; LoadKvartal searches it and
        /// KvartalLayerName displays it.
        /// </summary>
        internal string kvartal_layer;
        /// <summary>
        /// Static, so every DataStore shares it, and Lot.GetCoords reads it directly to build its
        /// number format: prec 2 gives "F2", so 123.456 becomes "123.46".
        /// </summary>
        internal static int prec;
        /// <summary>
        /// The setter trims the value and then runs TryParse, which leaves prec at 0 when parsing
        /// fails, so "abc" means zero decimals; a null value throws at Trim.
        /// </summary>
        public string Precision { get { return prec.ToString(); } set { Int32.TryParse(value.Trim(), out prec); } }
        /// <summary>
        /// Checks for null, blank and existence before LayerFromID, so a stale ID kept in the
        /// profile yields "" instead of a failed lookup.
        /// </summary>
        private string GetLayerName(string layer_id)
        {
            if (layer_id == null)
                return "";
            if (layer_id.Trim() == "")
                return "";
            if (!MainClass.app.ActiveDb.LayerExists(layer_id))
                return "";
            IIngeoLayer layer=MainClass.app.ActiveDb.LayerFromID(layer_id);
            return layer.Map.Name+"/"+layer.Name;
        }

        public string KvartalNumberField { get; set; }

        /// <summary>
        /// Matches non-space text directly followed by digits in parentheses, e.g. "12:34:567(2)"
        /// gives rr "12:34:567" and nn "2"; LoadOneLot treats such numbers as parts of a
        /// multi-contour lot.
        /// </summary>
        private Regex reg = new Regex(@"(?<rr>\S*)\((?<nn>\d+)\)");

        /// <summary>
        /// locker is asked once in LoadParams and the answer is cached in locked.
        /// </summary>
        private Locker locker=new Locker();
        private bool locked;

        /// <summary>
        /// Top-level lots; a multi-contour parent keeps its parts in its own contours list, not
        /// here.
        /// </summary>
        internal LotList lots=new LotList();
        /// <summary>
        /// Set by MakeRazbivka and cleared by DeleteRazbivka.
        /// </summary>
        internal AutoRazbivka razbivka;
        /// <summary>
        /// Prepended to every user-profile key name written or read by LoadParams and SaveParams.
        /// </summary>
        string store_prefix="AZ_SM_";
        /// <summary>
        /// Not read. Settings are loaded and saved through regkey2 below.
        /// </summary>
        string regkey = @"HKEY_CURRENT_USER\Software\Velrevan\Shemamaker2\";
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER holding plan sizes, resolution, precision, scales,
        /// colors, line widths and the template name.
        /// </summary>
        string regkey2 = @"Software\Velrevan\Shemamaker2\";
        public DataStore()
        {
            try
            {
                // Read first because it scopes the per-layer field names in LoadParams; if this
                // chain throws, the catch below runs and nothing else is loaded.
                activelayer = MainClass.app.ActiveProjectView.ActiveLayerView.Layer.ID;
                // Defaults; LoadLots overwrites the Doc* values from each selected object in turn.
                DocDate = "01.01.2010";
                DocName = "";
                DocNumber = "";
                DocOrgan = "";
                DocType = "";
                Kvartal = "";

                KPTName = "";
                KPTNumber = "";

                // The fragment values are neither loaded nor saved by LoadParams or SaveParams, so
                // these defaults apply on every construction.
                FragmentWidth  = "17";
                FragmentHeight = "19";
                FragmentScale = "1000";
                FragmentOverlap = "1";

                FormMethod = 0;

                AutoTZUsing = false;


                // LoadLots needs the field names from LoadParams, and LoadKvartal and LoadTZ need
                // the layer IDs and fields loaded there.
                LoadParams();
                LoadLots();
                LoadKvartal();
                LoadTZ();

                // Both makers share the same lots list; Double.Parse and Int32.Parse use the
                // current culture, and bad registry text throws here and goes to the catch.
                maker1 = new PlanMaker(lots, Double.Parse(Width1), Double.Parse(Height1),Int32.Parse(Res),this);
                maker2 = new PlanMaker(lots, Double.Parse(Width2), Double.Parse(Height2), Int32.Parse(Res), this);

            }
            catch (System.Exception ex)
            {
                // Any failure shows the exception and skips every later step, so maker1 and maker2
                // can stay null.
                System.Windows.Forms.MessageBox.Show( "data store start error!"+ex.ToString());
            }
        }

        /// <summary>
        /// Takes the first tz_layer object crossing the first selected object and passes its number
        /// and name text to lots, but only when AutoTZUsing is set; null texts become "".
        /// </summary>
        private void LoadTZ()
        {

            IIngeoMapObject obj=SelectCrossedObjects(tz_layer);
            if (obj==null)
                return;
            if (!AutoTZUsing)
                return; 
            string tznumber=obj.FormatText(AutoTZNumberField);
            string tzname=obj.FormatText(AutoTZNameField);
            if (tzname == null) tzname = "";
            if (tznumber == null) tznumber = "";
            lots.SetTZ(tznumber, tzname);
        }

        /// <summary>
        /// Errors are shown but do not stop construction; a found object with a blank number gets
        /// its own warning.
        /// </summary>
        private void LoadKvartal()
        {
            IIngeoMapObject kvartal=null;
            try
            {
                kvartal=SelectCrossedObjects(kvartal_layer);
            }
            catch(System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Ошибка выборки кварталов!"+ex.ToString());
            }
            if (kvartal==null)
                return;
            try
            {
                Kvartal=sformat(kvartal.FormatText(KvartalNumberField));
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Ошибка получения номера квартала!" + ex.ToString());
            }
            // If FormatText threw, Kvartal still holds "" from the constructor, so this warning
            // also follows that error message.
            if (Kvartal.Trim() == "")
                System.Windows.Forms.MessageBox.Show("Объект квартал найден! Но его номер пуст :(. Возможно неправильно выбрано поле");

        }

        /// <summary>
        /// Uses only the ID at selection index 0 and returns the first object in the layer whose
        /// contour intersects it. The loop returns on its first pass, so it acts as an if. Returns
        /// null for a null, empty or missing layer, or when nothing matches.
        /// </summary>
        private IIngeoMapObject SelectCrossedObjects(string layer)
        {
            if (layer == null)
                return null;
            if (layer == "")
                return null;
            if (!MainClass.app.ActiveDb.LayerExists(layer))
                return null;
            string ids = MainClass.app.Selection.get_IDs(0);
            IIngeoMapObjectsQuery q_kv = MainClass.app.ActiveDb.MapObjects.QueryByObject(layer, ids, TIngeoContourRelation.icrIntersect, TIngeoContourRelation.icrIntersect);
            while (!q_kv.EOF)
            {
                return MainClass.app.ActiveDb.MapObjects.GetObject(q_kv.ObjectID);
            }
            return null;
        }

        /// <summary>
        /// Builds a contour from the first geometry-defining shape of each object and intersects
        /// them in place in c1. Only an overlap area above 0.01 counts, so objects that merely
        /// touch return false.
        /// </summary>
        private bool IsObjectsIntersected(IIngeoMapObject obj1,IIngeoMapObject obj2)
        {
            IIngeoContour c1 = MainClass.app.CreateObject(TIngeoObjectClass.iocContour, 0) as IIngeoContour;
            for (int n = 0; n < obj1.Shapes.Count; n++)
            {
                if (obj1.Shapes[n].DefineGeometry)
                {
                    c1.AddPartsFrom(obj1.Shapes[n].Contour);
                    break;
                }
            }
            IIngeoContour c2 = MainClass.app.CreateObject(TIngeoObjectClass.iocContour, 0) as IIngeoContour;
            for (int n = 0; n < obj2.Shapes.Count; n++)
            {
                if (obj2.Shapes[n].DefineGeometry)
                {
                    c2.AddPartsFrom(obj2.Shapes[n].Contour);
                    break;
                }
            }

            c1.Combine(TIngeoContourCombineOperation.icoIntersection, c2);
            if (c1.Square > 0.01)
                return true;
           

            return false;
        }


        /// <summary>
        /// The duplicate-KN flag is computed once over the whole selection before any lot is
        /// loaded, so every lot is grouped the same way.
        /// </summary>
        private void LoadLots()
        {
            IIngeoApplication App = MainClass.app;
            bool lotsbyAddress_flag = CheckForKNEquations(App);
            for (int n = 0; n < App.Selection.Count; n++)
            {
                IIngeoMapObject mobj = App.ActiveDb.MapObjects.GetObject(App.Selection.get_IDs(n));
              
                LoadOneLot(mobj, lotsbyAddress_flag);

               

            }
        }

        /// <summary>
        /// Returns true as soon as any formatted KN repeats: for KNs "A", "B", "A" it returns at
        /// the third object. Null values become "", so two objects with empty KNs also count as a
        /// repeat.
        /// </summary>
        private bool CheckForKNEquations(IIngeoApplication app)
        {
          
                List<string> L = new List<string>();
                for (int n = 0; n < app.Selection.Count; n++)
                {
                    IIngeoMapObject mobj = app.ActiveDb.MapObjects.GetObject(app.Selection.get_IDs(n));
                    string kn = sformat( mobj.FormatText(KNField));
                    if (L.IndexOf(kn) == -1)
                        L.Add(kn);
                    else
                        return true;

                }
                return false;
        }

        private void DetectMultiContours()
        {
            List<Lot> prepare = new List<Lot>();
            foreach (Lot lt in lots)
            {
                if (reg.IsMatch(lt.KadNum))
                {
                }
            }
        }

        /// <summary>
        /// Every attribute is read through FormatText with the configured field names and mapped
        /// from null to "". The area is formatted with two decimals in the current culture.
        /// </summary>
        void LoadOneLot(IIngeoMapObject mobj, bool byaddr)
        {
            Lot lot=new Lot();
            lot.Id = mobj.ID;
            lot.KadNum = sformat(mobj.FormatText(KNField));
            lot.PrevNumbers = sformat(mobj.FormatText(PrevNumbersField));
            lot.TZName = sformat(mobj.FormatText(TZNameField));
            lot.TZNumber = sformat(mobj.FormatText(TZNumberField));
            lot.Util = sformat(mobj.FormatText(UtilField));
            lot.Cat = sformat(mobj.FormatText(CatField));
            lot.AddressNote = sformat(mobj.FormatText(AddressNoteField));
            
            lot.Area=mobj.Square.ToString("F2");

            // Part of a multi-contour lot. The parent is found by address when KNs repeat,
            // otherwise by the base number rr. For "X(1)" and "X(2)", the first part creates
            // parent "X" as a copy of itself, and both parts then join its contours.
            if (reg.IsMatch(lot.KadNum))
            {
                Match match = reg.Match(lot.KadNum);
                string rr = match.Groups["rr"].Value;
                string nn = match.Groups["nn"].Value;
            
                Lot real = null;
                if (byaddr) real = lots.GetByAddr(lot.AddressNote);
                else
                   real= lots.GetbyKN(rr);
                if (real == null)
                {
                    // The parent copies the first part's attributes and area; CalcSquare below
                    // replaces the area with the sum over its parts.
                    real = new Lot(lot);
                    real.Multicontour = true;
                    real.KadNum = rr;
                    lots.Add(real);

                  }

                // Parts go only into the parent's contours, never into lots itself.
                real.contours.Add(lot);
                real.CalcSquare();
            }
            else
            {
                lots.Add(lot);
            }

            // Overwritten for each selected object, so the values of the last object in the
            // selection remain.
            DocName = sformat(mobj.FormatText(DocNameField));
            DocNumber = sformat(mobj.FormatText(DocNumberField));
            DocDate = sformat(mobj.FormatText(DocDateField));
            DocOrgan = sformat(mobj.FormatText(DocOrgField));

        }

        /// <summary>
        /// Maps null to "" so callers can compare and trim the result without null checks.
        /// </summary>
        internal static string sformat(string p)
        {
            if (p == null) return "";
            return p;
        }

        /// <summary>
        /// Field names are stored per layer under activelayer. Layer IDs, Kvartal and auto-TZ
        /// settings and CoordSystem use the "" scope, and the plan appearance comes from the
        /// registry subkey. Each value falls back to the default shown.
        /// </summary>
        void LoadParams()
        {
            RegistryKey parkey = null;
            try
            {
                IIngeoUserProfile profile = MainClass.app.UserProfile;

                KNField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "KNField", "");
                PrevNumbersField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "PrevNumbers", "");
                AddressNoteField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "AddressNote", "");
                TZNumberField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "TZNumber", "");
                TZNameField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "TZName", "");
                UtilField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "UtilField", "");
                CatField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "CatField", "");

                DocNameField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocNameField", "");
                DocNumberField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocNumberField", "");
                DocDateField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocDateField", "");
                DocOrgField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocOrgField", "");
                
                kvartal_layer = profile.Get(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "KvartalLayer", "");
                tz_layer = profile.Get(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "TZLayer", "");
                KvartalNumberField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "KvartalField", "");

                AutoTZNameField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "AutoTZNameField", "");
                AutoTZNumberField = profile.Get(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "AutoTZNumberField", "");

                
                try
                {
                    // Boolean.Parse accepts only true or false text, ignoring case; on failure
                    // AutoTZUsing keeps the false set by the constructor.
                    AutoTZUsing =Boolean.Parse( profile.Get(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "AutoTZUsing", Boolean.FalseString));
                }
                catch (System.Exception)
                {
                }

                CoordSystem = profile.Get(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "CoordSystem", "");

                // CreateSubKey opens the subkey or creates it if absent; it is closed in finally
                // even after an error.
                parkey = Microsoft.Win32.Registry.CurrentUser .CreateSubKey(regkey2);
                Width1 =parkey. GetValue("W1", "15") as string;
                Width2 =parkey. GetValue("W2", "15") as string;
                Height1 =parkey. GetValue("H1", "15") as string;
                Height2 =parkey. GetValue("H2", "15") as string;
                Res =parkey. GetValue("Res", "200") as string;
                // Goes through the Precision setter, so unparsable text sets prec to 0.
                Precision = parkey.GetValue("Prec", "0") as string;
               
                MinScale1 =parkey. GetValue("MinScale1", "10000") as string;
                MinScale2 =parkey. GetValue("MinScale2", "200") as string;
                

                // Colors are stored as decimal text. The default 0xFF000000 is 4278190080, above
                // Int32.MaxValue, so TryParse fails and LineColor1 keeps its previous value, 0 on
                // a fresh instance.
                string line_color = parkey.GetValue("LineColor1", 0xFF000000u.ToString()) as string;
                int ii;
                if (Int32.TryParse(line_color, out ii))
                {
                    LineColor1 = ii;
                }

                // The "0,3" defaults use a comma, so RefreshPlans' Double.Parse reads them as 0.3
                // only where the current culture uses a decimal comma.
                LineWidth1 =parkey. GetValue("LineWidth1", "0,3") as string;
                PointSize1 = parkey.GetValue("PointSize1", "0,3") as string;
                FontSize1 = parkey.GetValue("FontSize1", "6") as string;

                // Cached once; SaveParams storing a new key does not change it.
                locked = locker.IsLocked();

                line_color =parkey. GetValue("LineColor2", 0xFF000000u.ToString()) as string;
                if (Int32.TryParse(line_color, out ii))
                {
                    LineColor2 = ii;
                }
                LineWidth2 =parkey. GetValue("LineWidth2", "0,3") as string;
                PointSize2 = parkey.GetValue("PointSize2", "0,3") as string;
                FontSize2 = parkey.GetValue("FontSize2", "6") as string; 


                TemplateName = parkey.GetValue("TemplateName", "") as string;
            }
            catch (System.Exception ex)
            {
                // Settings read before the failing step remain set, and later ones keep their
                // earlier values.
                System.Windows.Forms.MessageBox.Show("LoadParams error!"+ex.ToString());
            }
            finally
            {
                if (parkey != null) parkey.Close();
            }

        }
        /// <summary>
        /// Writes to the same scopes and keys LoadParams reads. Field names go under activelayer
        /// and the registry values under regkey2. Key is stored only when it is non-blank and
        /// locker accepts it.
        /// </summary>
        public void SaveParams()
        {
            RegistryKey parkey = null;
            try
            {
                IIngeoUserProfile profile = MainClass.app.UserProfile;

                // Uses the layer ID captured at construction, not the layer active at save time.
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "KNField", KNField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "PrevNumbers", PrevNumbersField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "AddressNote", AddressNoteField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "TZNumber", TZNumberField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "TZName", TZNameField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "UtilField", UtilField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "CatField", CatField);

                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocNameField", DocNameField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocNumberField", DocNumberField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocDateField", DocDateField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, activelayer, store_prefix + "DocOrgField", DocOrgField);

                // Writes "True" or "False", which Boolean.Parse in LoadParams reads back.
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "AutoTZUsing", AutoTZUsing.ToString());


                profile.Put(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "KvartalLayer", kvartal_layer);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "TZLayer", tz_layer);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "KvartalField", KvartalNumberField);

                profile.Put(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "AutoTZNameField", AutoTZNameField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "AutoTZNumberField", AutoTZNumberField);
                profile.Put(TIngeoUserProfileScope.iuUserRegistry, "", store_prefix + "CoordSystem", CoordSystem);

                parkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regkey2);
                
                parkey.SetValue("W1", Width1);
                parkey.SetValue("W2", Width2);
                parkey.SetValue("H1", Height1);
                parkey.SetValue("H2", Height2);
                parkey.SetValue("Res", Res);
                // Written from prec, so unparsable input earlier is saved as "0".
                parkey.SetValue("Prec", Precision);
               
                parkey.SetValue("MinScale1", MinScale1);
                parkey.SetValue("MinScale2", MinScale2);
                parkey.SetValue("LineWidth1", LineWidth1);
                // Saved as signed decimal text, which Int32.TryParse in LoadParams reads back.
                parkey.SetValue("LineColor1", LineColor1.ToString());
                parkey.SetValue("FontSize1", FontSize1);
                parkey.SetValue("PointSize1", PointSize1);

                parkey.SetValue("LineWidth2", LineWidth2);
                parkey.SetValue("LineColor2", LineColor2.ToString());
                parkey.SetValue("FontSize2", FontSize2);
                parkey.SetValue("PointSize2", PointSize2);


                parkey.SetValue("TemplateName", TemplateName);

                if (Key != null)
                {
                    string nkey = Key.Trim();
                    if (nkey != "")
                        locker.SetKey(nkey);
                }

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Ошибка сохранения параметров!" + ex.Message);
            }
            finally
            {
                if (parkey != null) parkey.Close();
            }
        }

        /// <summary>
        /// Parses every setting again before drawing, so any bad number skips both Draw calls.
        /// Parameters are set for maker1 first, so a parse failure on maker2's values leaves maker1
        /// updated but not redrawn.
        /// </summary>
        internal void RefreshPlans()
        {
            try
            {

                maker1.SetParams(Double.Parse(Width1), Double.Parse(Height1), Int32.Parse(Res), Int32.Parse( MinScale1) );
                maker2.SetParams(Double.Parse(Width2), Double.Parse(Height2), Int32.Parse(Res), Int32.Parse(MinScale2));
                maker1.SetParams2(Double.Parse(LineWidth1), Double.Parse(PointSize1), LineColor1, Int32.Parse(FontSize1));
                maker2.SetParams2(Double.Parse(LineWidth2), Double.Parse(PointSize2), LineColor2, Int32.Parse(FontSize2));



                maker1.Draw();
                maker2.Draw();
            }
            catch(System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Draw Plans error!" + e.ToString());
                     }
        }

        internal string GetLotKns()
        {
           return lots.GetLotKns();
        }

        /// <summary>
        /// Only the empty string is rejected here; otherwise the Word template path goes to
        /// WordDocMaker.
        /// </summary>
        internal void MakeDocument()
        {
            if (TemplateName == "")
            {
                System.Windows.Forms.MessageBox.Show("Не выбран шаблон!");
                return;
            }
            WordDocMaker doc_maker = new WordDocMaker(TemplateName, this);
            doc_maker.FillDocument();

        }

        /// <summary>
        /// Checks in order that the PDFName file exists and that DocDate and DocNumber are
        /// non-empty, stopping with a message at the first failure; File.Exists gives false for a
        /// null path.
        /// </summary>
        internal void MakeXML()
        {
            XMLMaker maker = new XMLMaker(this);
            if (!System.IO.File.Exists(PDFName))
            {
                System.Windows.Forms.MessageBox.Show("Не выбран скан!");
                return;

            }
            if (DocDate == "")
            {
                System.Windows.Forms.MessageBox.Show("Нет даты документа!");
                return;
            }
            if (DocNumber == "")
            {
                System.Windows.Forms.MessageBox.Show("Нет номера документа!");
                return;
            }
   
            maker.MakeXML();

        }


        /// <summary>
        /// Returns the value cached by LoadParams.
        /// </summary>
        internal bool iSlocked()
        {
           return locked;
        }

        /// <summary>
        /// All four texts must parse, otherwise only a message is shown and razbivka is kept. Each
        /// size is scaled as value/100*scale, e.g. width 17, height 19 and overlap 1 at scale 1000
        /// give 170, 190 and 10.
        /// </summary>
        internal void MakeRazbivka()
        {
            double h, w, over;
            double FragmentHeight2, FragmentWidth2, FragmentOverlap2, FragmentScale2;
            if (Double.TryParse(FragmentHeight, out h) && Double.TryParse(FragmentWidth, out w)
                &&  Double.TryParse(FragmentOverlap, out over)
                && Double.TryParse(FragmentScale, out FragmentScale2))
            {
                FragmentWidth2 = (w/100 )*FragmentScale2;
                FragmentHeight2 = (h/100)*FragmentScale2;
                FragmentOverlap2 = (over/100)*FragmentScale2;
                razbivka = new AutoRazbivka(MainClass.app, FragmentWidth2, FragmentHeight2,
                    FragmentOverlap2, GetSelectedObjects());
                UpdatePlans();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Разбивка!Неверный ввод чисел!");

            }
        }

        /// <summary>
        /// Copies the selection IDs in selection order.
        /// </summary>
        string[] GetSelectedObjects()
        {
            string[] L=    new string[MainClass.app.Selection.Count];
            for (int n = 0; n < MainClass.app.Selection.Count; n++)
            {
                L[n] = MainClass.app.Selection.get_IDs(n);
             
            }
            return L;
        }

        /// <summary>
        /// Drops the current razbivka and redraws both plans.
        /// </summary>
        internal void DeleteRazbivka()
        {
            
            razbivka = null;
            UpdatePlans();
        }

        /// <summary>
        /// Layer ID captured in the constructor; it scopes the per-layer keys in LoadParams and
        /// SaveParams.
        /// </summary>
        string activelayer;
        internal string tz_layer;

        internal PlanMaker maker1;
        internal PlanMaker maker2;

        public string DocNameField { get; set; }
        public string DocNumberField { get; set; }
        public string DocDateField { get; set; }
        public string DocOrgField { get; set; }

        /// <summary>
        /// Redraws with the makers' current parameters, without parsing the settings again as
        /// RefreshPlans does.
        /// </summary>
        private void UpdatePlans()
        {
            maker1.Draw();
            maker2.Draw();
            
        }


        /// <summary>
        /// Same lookup as KvartalLayerName, applied to tz_layer.
        /// </summary>
        public string AutoTZLayerName
        {
            get
            {
                return GetLayerName(tz_layer);
            }
        }

        public string AutoTZNumberField { get; set; }
        public string AutoTZNameField { get; set; }
        public bool AutoTZUsing { get; set; }

        /// <summary>
        /// Converts between a Color and the packed int stored in LineColor1 and saved to the
        /// registry.
        /// </summary>
        public System.Drawing.Color LineColorC1
        {
            get
            {
                return IntToColor(LineColor1);
            }
            set
            {
                LineColor1 = ColorToInt(value);
            }
        }

        public System.Drawing.Color LineColorC2
        {
            get
            {
                return IntToColor(LineColor2);
            }
            set
            {
                LineColor2 = ColorToInt(value);
            }
        }



        /// <summary>
        /// Packs red into the low byte, then green and blue, and drops alpha: R 255, G 128, B 0
        /// gives 33023.
        /// </summary>
        private int ColorToInt(System.Drawing.Color value)
        {
            return value.R | (value.G << 8) | (value.B << 16);
        }
        /// <summary>
        /// Reverses ColorToInt, ignoring bits above the third byte; 33023 gives an opaque color
        /// with R 255, G 128, B 0.
        /// </summary>
        private System.Drawing.Color IntToColor(int Clr)
        {
            return System.Drawing.Color.FromArgb(Clr & 0xFF, (Clr >> 8) & 0xFF, (Clr >> 16) & 0xFF);

        }

        
        public string FontSize1 { get; set; }
        public string PointSize1 { get; set; }
        public string LineWidth2 { get; set; }
        public int LineColor2 { get; set; }
        public string FontSize2 { get; set; }
        public string PointSize2 { get; set; }

        /// <summary>
        /// Returns maker1's bitmap; throws if construction failed before maker1 was created.
        /// </summary>
        public System.Drawing.Bitmap planimage1
        {
            get { return maker1.bmp; }
        }
        public System.Drawing.Bitmap planimage2 { get { return maker2.bmp; } }

        /// <summary>
        /// The getter shows the scale with no decimals. Text that does not parse, zero and negative
        /// values are ignored. A valid value redraws the plan at once.
        /// </summary>
        public string Scale1 { get { return maker1.scale.ToString("F0"); } set { double d = 0; if (Double.TryParse(value, out d) && d > 0) { maker1.scale = d; maker1.Draw(); } } }
        /// <summary>
        /// Same rules as Scale1, applied to maker2.
        /// </summary>
        public string Scale2 { get { return maker2.scale.ToString("F0"); } set { double d = 0; if (Double.TryParse(value, out d) && d > 0) { maker2.scale = d; maker2.Draw(); } } }
    }
}
