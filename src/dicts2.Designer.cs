namespace SchemaMaker {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически созданы с помощью такого средства, как ResGen
    // или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class dicts2 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal dicts2() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SchemaMaker.dicts2", typeof(dicts2).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &lt;?xml version=&quot;1.0&quot; encoding=&quot;Windows-1251&quot; ?&gt;
        ///&lt;xs:schema xmlns:xs=&quot;http://www.w3.org/2001/XMLSchema&quot;
        ///    xmlns=&quot;http://www.loys.ru/schemas/20100521cats&quot; targetNamespace=&quot;http://www.loys.ru/schemas/20100521cats&quot; 
        ///    elementFormDefault=&quot;qualified&quot;&gt;
        ///  &lt;xs:group name=&quot;Групп_сельхозугодьяType&quot;&gt;
        ///    &lt;xs:choice&gt;
        ///      &lt;xs:element name=&quot;СХ_угодья&quot;&gt;
        ///        &lt;xs:annotation&gt;
        ///          &lt;xs:documentation&gt;Сельскохозяйственные угодья&lt;/xs:documentation&gt;
        ///        &lt;/xs:annotation&gt;
        ///        &lt;xs:simpleType&gt;
        ///          &lt;xs:restriction base=&quot;xs:string&quot;&gt;
        ///            &lt;xs:enumeration value=&quot;000000005000&quot;&gt;
        ///              &lt;xs:annot [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static string cats {
            get {
                return ResourceManager.GetString("cats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на properties pen=&quot;0&quot;
        ///brush bcolor=&quot;16777215&quot;/&gt;
        ///&lt;geometry&gt;
        ///  &lt;circle x=&quot;5071300&quot; y=&quot;102300&quot; r=&quot;18000&quot;/&gt;
        ///&lt;/geometry&gt;
        ///&lt;text format=&quot;@@NUMBER&quot; wraparound=&quot;0&quot; clipped=&quot;0&quot;
        ///pos_x=&quot;5034855&quot; pos_y=&quot;98018&quot; color=&quot;0&quot; opaque=&quot;1&quot;/&gt;.
        /// </summary>
        internal static string drawing {
            get {
                return ResourceManager.GetString("drawing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &lt;?xml version=&quot;1.0&quot; encoding=&quot;Windows-1251&quot; ?&gt;
        ///&lt;ns0:NPAFOIV xmlns:ns0=&quot;http://www.fsgr.ru/schemas/xsd2009ch&quot; ДатаДокумента=&quot;2010-09-14&quot; Регион_ГРН=&quot;75&quot;&gt;
        ///  &lt;ns0:КПТ Кадастровый_квартал=&quot;75:09:0123:00&quot;&gt;
        ///    &lt;ns0:Сведения_о_ранее_присвоенных_номерах&gt;
        ///      &lt;ns0:Предыдущий_номер&gt;
        ///        &lt;ns0:Кадастровый_номер&gt;75:09:0123003:675&lt;/ns0:Кадастровый_номер&gt;
        ///      &lt;/ns0:Предыдущий_номер&gt;
        ///    &lt;/ns0:Сведения_о_ранее_присвоенных_номерах&gt;
        ///    &lt;ns0:Кадастровые_работы&gt;
        ///      &lt;ns0:Кадастровый_номер_ЗУ_существующего_участка [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static string xmltemplate {
            get {
                return ResourceManager.GetString("xmltemplate", resourceCulture);
            }
        }
    }
}
