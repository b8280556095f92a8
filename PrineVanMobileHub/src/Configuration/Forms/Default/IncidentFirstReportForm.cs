/*
 * Defines one fixed incident report form in code: the constructors pick a label table from static
 * per-language dictionaries and then assemble a nested container tree that ends up in the
 * inherited Containers collection. The tree is a single page whose first child is a page head of
 * headers, each wrapping one field or lookup relationship, followed by the repeating
 * Incident/Involved and Incident/Witness relationships with their own headers. Counts and
 * visibility are configuration expressions that read other containers by Name, such as
 * IncidentType, OnPremises, InvolvedRelationship and WitnessRelationship, so those names tie
 * distant parts of the tree together. Only the form Title and the header and template labels vary
 * with language; every Name, entity name, list type and code stays fixed English text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Mobile.Hub.Configuration.Models;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Core.Configuration.Expressions;
using PrineVan.Platform.Configuration.Expressions;

namespace PrineVan.Mobile.Hub.Configuration.Forms.Default
{
    /// <summary>
    /// Builds the built-in incident first-report form as a tree of containers: one page holding a
    /// page head of general fields, then the repeating Involved and Witness relationships. Every
    /// label comes from a resource table chosen by language code, so each table must carry every
    /// key used below.
    /// </summary>
    internal class IncidentFirstReportForm : DefaultFormBase
    {
        /// <summary>
        /// The English labels, used both as the "en" entry and as the fallback table. Every other
        /// language table must define these same keys.
        /// </summary>
        private static IDictionary<string, string> DefaultResources = new Dictionary<string, string>()
        {
            {"Form_Title", "Incident"},
            {"Datapoint_Title", "Title"},
            {"Datapoint_Description", "Description"},
            {"Datapoint_IncidentType", "Incident Type"},
            {"Datapoint_Location", "Location of Incident"},
            {"Datapoint_OnPremises", "Occurred on Company Premises"},
            {"Datapoint_SpecificLocation", "Specific Location of Occurrence"},
            {"Datapoint_IncidentDate", "Date of Occurrence"},
            {"Datapoint_ReportedBy", "Reported By"},
            {"Datapoint_ReportDate", "Date Reported"},
            {"Datapoint_ResponsibleInvestigation", "Responsible for Investigation"},

            {"Template_Involved", "Person Involved"},
            {"Datapoint_Involved", "Person Involved"},
            {"Datapoint_InvolvedRelationship", "Relationship of Person Involved"},
            {"Datapoint_InvolvedContactInformation", "Contact Information of Person Involved"},
            {"Datapoint_InvolvedContractingCompany", "Contracting Company"},
            {"Datapoint_InvolvedShiftStart", "Date Shift Began"},
            {"Template_Witness", "Witness"},
            {"Datapoint_Witness", "Witness"},
            {"Datapoint_WitnessRelationship", "Relationship of Witness"},
            {"Datapoint_WitnessContactInformation", "Contact Information of Witness"}
        };

        /// <summary>
        /// Language codes match case-insensitively under the current culture, so "EN" and "en" both
        /// find the English table. Only the exact two-letter keys below match. A regional code such
        /// as "en-US" or "pt-BR" finds nothing here, and GetResources then returns the English
        /// table. The "en" entry is the same dictionary instance as DefaultResources, not a copy.
        /// </summary>
        private static IDictionary<string, IDictionary<string, string>> Resources = new Dictionary<string, IDictionary<string, string>>(StringComparer.CurrentCultureIgnoreCase)
        {
            {
                "en", DefaultResources
            },
            {
                "fr", new Dictionary<string, string>()
                {
                    {"Form_Title", "Incident"},
                    {"Datapoint_Title", "Titre"},
                    {"Datapoint_Description", "Description"},
                    {"Datapoint_IncidentType", "Type d'incident"},
                    {"Datapoint_Location", "Emplacement de Incident"},
                    {"Datapoint_OnPremises", "Survenu sur les lieux de la société"},
                    {"Datapoint_SpecificLocation", "Emplacement spécifique de l'événement"},
                    {"Datapoint_IncidentDate", "Date de l'incident"},
                    {"Datapoint_ReportedBy", "Déclaré par"},
                    {"Datapoint_ReportDate", "Date de la déclaration"},
                    {"Datapoint_ResponsibleInvestigation", "Responsable de l'enquête"},

                    {"Template_Involved", "Personne impliquée"},
                    {"Datapoint_Involved", "Personne impliquée"},
                    {"Datapoint_InvolvedRelationship", "Lien avec l'entreprise de la personne impliquée"},
                    {"Datapoint_InvolvedContactInformation", "Coordonnées de la personne impliquée"},
                    {"Datapoint_InvolvedContractingCompany", "Entreprise contractante"},
                    {"Datapoint_InvolvedShiftStart", "Date à laquelle le quart de travail a commencé"},
                    {"Template_Witness", "Témoin"},
                    {"Datapoint_Witness", "Témoin"},
                    {"Datapoint_WitnessRelationship", "Lien du témoin"},
                    {"Datapoint_WitnessContactInformation", "Coordonnées du témoin"}
                }
            },
            {
                "es", new Dictionary<string, string>()
                {
                    {"Form_Title", "Incidente"},
                    {"Datapoint_Title", "Título"},
                    {"Datapoint_Description", "Descripcion"},
                    {"Datapoint_IncidentType", "Tipo de Incidente"},
                    {"Datapoint_Location", "Lugar de Incidente"},
                    {"Datapoint_OnPremises", "Ocurrió en Dependencias de la Compañía"},
                    {"Datapoint_SpecificLocation", "Lugar Específico de la Ocurrencia"},
                    {"Datapoint_IncidentDate", "Fecha de la Ocurrencia"},
                    {"Datapoint_ReportedBy", "Informado Por"},
                    {"Datapoint_ReportDate", "Fecha Reportada"},
                    {"Datapoint_ResponsibleInvestigation", "Responsable de la Investigación del Incidente"},
                    {"Template_Involved", "Persona Implicada"},
                    {"Datapoint_Involved", "La Persona Implicada"},
                    {"Datapoint_InvolvedRelationship", "Relación de la persona involucrada"},
                    {"Datapoint_InvolvedContactInformation", "Información de Contacto de la Persona Involucrada"},
                    {"Datapoint_InvolvedContractingCompany", "Compañía Contratante"},
                    {"Datapoint_InvolvedShiftStart", "Fecha de Iniciación del Turno"},
                    {"Template_Witness", "Testigo"},
                    {"Datapoint_Witness", "Testigo"},
                    {"Datapoint_WitnessRelationship", "Relación del Testigo"},
                    {"Datapoint_WitnessContactInformation", "Información de Contacto del Testigo"}
                }
            },
            {
                "de", new Dictionary<string, string>()
                {
                    {"Form_Title", "Vorfall"},
                    {"Datapoint_Title", "Titel"},
                    {"Datapoint_Description", "Beschreibung"},
                    {"Datapoint_IncidentType", "Vorfalltyp"},
                    {"Datapoint_Location", "Standort für Vorfall"},
                    {"Datapoint_OnPremises", "Auf Firmengelände eingetreten?"},
                    {"Datapoint_SpecificLocation", "Spezifischer Standort des Vorfalls"},
                    {"Datapoint_IncidentDate", "Datum"},
                    {"Datapoint_ReportedBy", "Berichtet Durch"},
                    {"Datapoint_ReportDate", "Berichtszeitpunkt"},
                    {"Datapoint_ResponsibleInvestigation", "Verantwortlich Für Vorfalluntersuchung"},
                    {"Template_Involved", "Beteiligte Person"},
                    {"Datapoint_Involved", "Beteiligte Person"},
                    {"Datapoint_InvolvedRelationship", "Beziehung der Beteiligten Person"},
                    {"Datapoint_InvolvedContactInformation", "Kontaktdaten der Beteiligten Person"},
                    {"Datapoint_InvolvedContractingCompany", "Vertragsunternehmen"},
                    {"Datapoint_InvolvedShiftStart", "Datum Schichtbeginn"},
                    {"Template_Witness", "Zeugen"},
                    {"Datapoint_Witness", "Zeugen"},
                    {"Datapoint_WitnessRelationship", "Beziehung der Zeugen"},
                    {"Datapoint_WitnessContactInformation", "Kontaktdaten des Zeugen"}
                }
            },
            {
                "id", new Dictionary<string, string>()
                {
                    {"Form_Title", "Kejadian"},
                    {"Datapoint_Title", "Judul"},
                    {"Datapoint_Description", "Deskripsi"},
                    {"Datapoint_IncidentType", "Jenis Kejadian"},
                    {"Datapoint_Location", "Lokasi Kejadian"},
                    {"Datapoint_OnPremises", "Terjadi pada Ruang lingkung Perusahaan?"},
                    {"Datapoint_SpecificLocation", "Lokasi Spesifik Kejadian"},
                    {"Datapoint_IncidentDate", "Tanggal"},
                    {"Datapoint_ReportedBy", "Dilaporkan Oleh"},
                    {"Datapoint_ReportDate", "Tanggal yang Dilaporkan"},
                    {"Datapoint_ResponsibleInvestigation", "Bertanggung-jawab untuk Penyelidikan Rinci Kejadian"},
                    {"Template_Involved", "Orang yang Terlibat"},
                    {"Datapoint_Involved", "Orang yang Terlibat"},
                    {"Datapoint_InvolvedRelationship", "Hubungan Orang yang Terlibat"},
                    {"Datapoint_InvolvedContactInformation", "Kontak Informasi Orang yang Terlibat"},
                    {"Datapoint_InvolvedContractingCompany", "Perusahaan Kontraktor"},
                    {"Datapoint_InvolvedShiftStart", "Tanggal Shift Dimulai"},
                    {"Template_Witness", "Saksi-saksi"},
                    {"Datapoint_Witness", "Saksi-saksi"},
                    {"Datapoint_WitnessRelationship", "Hubungan Saksi"},
                    {"Datapoint_WitnessContactInformation", "Kontak Informasi Saksi"}
                }
            },
            {
                "it", new Dictionary<string, string>()
                {
                    {"Form_Title", "Infortunio"},
                    {"Datapoint_Title", "Titolo"},
                    {"Datapoint_Description", "Descrizione"},
                    {"Datapoint_IncidentType", "Tipo di Incidente"},
                    {"Datapoint_Location", "Sede di Infortunio"},
                    {"Datapoint_OnPremises", "Si è verificato nelle strutture aziendali?"},
                    {"Datapoint_SpecificLocation", "Sede specifica dell'evento"},
                    {"Datapoint_IncidentDate", "Data"},
                    {"Datapoint_ReportedBy", "Segnalato da"},
                    {"Datapoint_ReportDate", "Data segnalata"},
                    {"Datapoint_ResponsibleInvestigation", "Responsabile dell'Indagine sull'infortunio"},
                    {"Template_Involved", "Persona coinvolta"},
                    {"Datapoint_Involved", "Persona coinvolta"},
                    {"Datapoint_InvolvedRelationship", "Rapporto della persona coinvolta"},
                    {"Datapoint_InvolvedContactInformation", "Informazioni di contatto della persona coinvolta"},
                    {"Datapoint_InvolvedContractingCompany", "Azienda committente"},
                    {"Datapoint_InvolvedShiftStart", "Data inizio turno"},
                    {"Template_Witness", "Testimoni"},
                    {"Datapoint_Witness", "Testimoni"},
                    {"Datapoint_WitnessRelationship", "Relazione dei Testimoni"},
                    {"Datapoint_WitnessContactInformation", "Informazioni di Contatto del Testimone"}
                }
            },
            {
                "ja", new Dictionary<string, string>()
                {
                    {"Form_Title", "インシデント"},
                    {"Datapoint_Title", "タイトル"},
                    {"Datapoint_Description", "説明"},
                    {"Datapoint_IncidentType", "インシデントタイプ"},
                    {"Datapoint_Location", "インシデントの場所"},
                    {"Datapoint_OnPremises", "会社敷地内で発生しましたか？"},
                    {"Datapoint_SpecificLocation", "特定の発生場所"},
                    {"Datapoint_IncidentDate", "日付"},
                    {"Datapoint_ReportedBy", "報告者"},
                    {"Datapoint_ReportDate", "報告日"},
                    {"Datapoint_ResponsibleInvestigation", "インシデントの調査責任者"},
                    {"Template_Involved", "関与した者"},
                    {"Datapoint_Involved", "関与した者"},
                    {"Datapoint_InvolvedRelationship", "関与した者の関係"},
                    {"Datapoint_InvolvedContactInformation", "関与した者の連絡先情報"},
                    {"Datapoint_InvolvedContractingCompany", "請負会社"},
                    {"Datapoint_InvolvedShiftStart", "シフトの開始日"},
                    {"Template_Witness", "目撃者"},
                    {"Datapoint_Witness", "目撃者"},
                    {"Datapoint_WitnessRelationship", "目撃者の関係"},
                    {"Datapoint_WitnessContactInformation", "目撃者の連絡先"}
                }
            },
            {
                "ko", new Dictionary<string, string>()
                {
                    {"Form_Title", "사고"},
                    {"Datapoint_Title", "제목"},
                    {"Datapoint_Description", "상세설명"},
                    {"Datapoint_IncidentType", "사고 유형"},
                    {"Datapoint_Location", "사고의 위치"},
                    {"Datapoint_OnPremises", "회사와 관련해서 발생한?"},
                    {"Datapoint_SpecificLocation", "발생 특정 위치"},
                    {"Datapoint_IncidentDate", "날짜"},
                    {"Datapoint_ReportedBy", "보고자"},
                    {"Datapoint_ReportDate", "보고된 날짜."},
                    {"Datapoint_ResponsibleInvestigation", "사고 조사의 책임이 있는"},
                    {"Template_Involved", "관련자"},
                    {"Datapoint_Involved", "관련자"},
                    {"Datapoint_InvolvedRelationship", "관련자 관계"},
                    {"Datapoint_InvolvedContactInformation", "관련된 사람의 연락처 정보"},
                    {"Datapoint_InvolvedContractingCompany", "도급 업체"},
                    {"Datapoint_InvolvedShiftStart", "날짜 이동 시작"},
                    {"Template_Witness", "목격자"},
                    {"Datapoint_Witness", "목격자"},
                    {"Datapoint_WitnessRelationship", "증인 관계"},
                    {"Datapoint_WitnessContactInformation", "증인의 연락처 정보"}
                }
            },
            {
                "pl", new Dictionary<string, string>()
                {
                    {"Form_Title", "Wypadek"},
                    {"Datapoint_Title", "Tytuł"},
                    {"Datapoint_Description", "Opis"},
                    {"Datapoint_IncidentType", "Rodzaj wypadku"},
                    {"Datapoint_Location", "Miejsce Wypadek"},
                    {"Datapoint_OnPremises", "Wystąpił na terenie firmy?"},
                    {"Datapoint_SpecificLocation", "Konkretne miejsce wydarzenia"},
                    {"Datapoint_IncidentDate", "Data"},
                    {"Datapoint_ReportedBy", "Zgłoszony przez"},
                    {"Datapoint_ReportDate", "Data zgłoszenia"},
                    {"Datapoint_ResponsibleInvestigation", "Odpowiedzialny za badanie wypadku"},
                    {"Template_Involved", "Osoba uczestnicząca"},
                    {"Datapoint_Involved", "Osoba uczestnicząca"},
                    {"Datapoint_InvolvedRelationship", "Związek osoby uczestniczącej"},
                    {"Datapoint_InvolvedContactInformation", "Informacje kontaktowe osoby uczestniczącej"},
                    {"Datapoint_InvolvedContractingCompany", "Firma zamawiająca"},
                    {"Datapoint_InvolvedShiftStart", "Data rozpoczęcia zmiany"},
                    {"Template_Witness", "Świadkowie"},
                    {"Datapoint_Witness", "Świadkowie"},
                    {"Datapoint_WitnessRelationship", "Związek świadka"},
                    {"Datapoint_WitnessContactInformation", "Informacje kontaktowe świadka"}
                }
            },
            {
                "pt", new Dictionary<string, string>()
                {
                    {"Form_Title", "Incidente"},
                    {"Datapoint_Title", "Título"},
                    {"Datapoint_Description", "Descrição"},
                    {"Datapoint_IncidentType", "Tipo de Incidente"},
                    {"Datapoint_Location", "Local do Incidente"},
                    {"Datapoint_OnPremises", "Ocorreu em Locais da Empresa?"},
                    {"Datapoint_SpecificLocation", "Local Específico da Ocorrência"},
                    {"Datapoint_IncidentDate", "Data"},
                    {"Datapoint_ReportedBy", "Relatado Por"},
                    {"Datapoint_ReportDate", "Data da Comunicação"},
                    {"Datapoint_ResponsibleInvestigation", "Responsável pela Investigação do Incidente"},
                    {"Template_Involved", "Pessoa Envolvida"},
                    {"Datapoint_Involved", "Pessoa Envolvida"},
                    {"Datapoint_InvolvedRelationship", "Relacionamento da Pessoa Envolvida"},
                    {"Datapoint_InvolvedContactInformation", "Informações de Contato da Pessoa Envolvida"},
                    {"Datapoint_InvolvedContractingCompany", "Empresa Contratante"},
                    {"Datapoint_InvolvedShiftStart", "Data em que o Turno Começou"},
                    {"Template_Witness", "Testemunhas"},
                    {"Datapoint_Witness", "Testemunhas"},
                    {"Datapoint_WitnessRelationship", "Relacionamento da Testemunha"},
                    {"Datapoint_WitnessContactInformation", "Informação de Contato da Testemunha"}
                }
            },
            {
                "th", new Dictionary<string, string>()
                {
                    {"Form_Title", "อุบัติการณ์"},
                    {"Datapoint_Title", "ชื่อเรื่อง"},
                    {"Datapoint_Description", "คำอธิบาย"},
                    {"Datapoint_IncidentType", "ประเภทอุบัติการณ์"},
                    {"Datapoint_Location", "ที่ตั้งของ อุบัติการณ์"},
                    {"Datapoint_OnPremises", "เกิดขึ้นในอาคารสถานที่ของบริษัทหรือไม่?"},
                    {"Datapoint_SpecificLocation", "ที่ตั้งหน่วยงาน"},
                    {"Datapoint_IncidentDate", "วันที่"},
                    {"Datapoint_ReportedBy", "รายงานโดย"},
                    {"Datapoint_ReportDate", "วันที่รายงาน"},
                    {"Datapoint_ResponsibleInvestigation", "รับผิดชอบสำหรับการสืบสวนอุบัติการณ์"},
                    {"Template_Involved", "พยาน"},
                    {"Datapoint_Involved", "พยาน"},
                    {"Datapoint_InvolvedRelationship", "ความสัมพันธ์ของพยาน"},
                    {"Datapoint_InvolvedContactInformation", "ข้อมูลติดต่อของพยาน"},
                    {"Datapoint_InvolvedContractingCompany", "บริษัทที่ทำสัญญา"},
                    {"Datapoint_InvolvedShiftStart", "วันที่เริ่มเข้ากะ"},
                    {"Template_Witness", "พยาน"},
                    {"Datapoint_Witness", "พยาน"},
                    {"Datapoint_WitnessRelationship", "ความสัมพันธ์ของพยาน"},
                    {"Datapoint_WitnessContactInformation", "ข้อมูลติดต่อของพยาน"}
                }
            },
            {
                "tr", new Dictionary<string, string>()
                {
                    {"Form_Title", "Olay"},
                    {"Datapoint_Title", "Başlık"},
                    {"Datapoint_Description", "Tanım"},
                    {"Datapoint_IncidentType", "Olay Türü"},
                    {"Datapoint_Location", "Olay Lokasyonu"},
                    {"Datapoint_OnPremises", "Şirket bina ve eklentilerinde mi meydana geldi?"},
                    {"Datapoint_SpecificLocation", "Hadisenin Kesin Lokasyonu"},
                    {"Datapoint_IncidentDate", "Tarih"},
                    {"Datapoint_ReportedBy", "Rapor eden"},
                    {"Datapoint_ReportDate", "Raporlama Tarihi"},
                    {"Datapoint_ResponsibleInvestigation", "Olay Araştırma Sorumlusu"},
                    {"Template_Involved", "İlgili Kişi"},
                    {"Datapoint_Involved", "İlgili Kişi"},
                    {"Datapoint_InvolvedRelationship", "İlgili Kişi ile İlişkisi"},
                    {"Datapoint_InvolvedContactInformation", "İlgili kişilerin İletişim Bilgileri"},
                    {"Datapoint_InvolvedContractingCompany", "Üstlenici Firma"},
                    {"Datapoint_InvolvedShiftStart", "Vardiyanın Başladığı Tarih "},
                    {"Template_Witness", "Şahitler"},
                    {"Datapoint_Witness", "Şahitler"},
                    {"Datapoint_WitnessRelationship", "Şahit ile İlişkisi"},
                    {"Datapoint_WitnessContactInformation", "Şahitin İletişim Bilgileri "}
                }
            },
            {
                "zh", new Dictionary<string, string>()
                {
                    {"Form_Title", "事故"},
                    {"Datapoint_Title", "标题"},
                    {"Datapoint_Description", "说明"},
                    {"Datapoint_IncidentType", "事故类型"},
                    {"Datapoint_Location", "事故的位置"},
                    {"Datapoint_OnPremises", "发生在公司经营场所？"},
                    {"Datapoint_SpecificLocation", "具体事件位置"},
                    {"Datapoint_IncidentDate", "日期"},
                    {"Datapoint_ReportedBy", "报告人"},
                    {"Datapoint_ReportDate", "报告的日期"},
                    {"Datapoint_ResponsibleInvestigation", "负责事故调查"},
                    {"Template_Involved", "相关人员"},
                    {"Datapoint_Involved", "相关人员"},
                    {"Datapoint_InvolvedRelationship", "相关人员的关系"},
                    {"Datapoint_InvolvedContactInformation", "相关人员联系信息"},
                    {"Datapoint_InvolvedContractingCompany", "承包公司"},
                    {"Datapoint_InvolvedShiftStart", "倒班开始日期"},
                    {"Template_Witness", "目击者"},
                    {"Datapoint_Witness", "目击者"},
                    {"Datapoint_WitnessRelationship", "目击者关系"},
                    {"Datapoint_WitnessContactInformation", "目击者联系信息"}
                }
            }
        };

        /// <summary>
        /// The parameterless constructor always builds English labels.
        /// </summary>
        public IncidentFirstReportForm() : this(DefaultResources) { }
        /// <summary>
        /// Any code without a table falls back to English through GetResources.
        /// </summary>
        public IncidentFirstReportForm(string languageCode) : this(GetResources(languageCode)) { }
        /// <summary>
        /// All public constructors funnel here with a complete table. Each resources["..."] lookup
        /// below uses the indexer, so a table missing any key throws KeyNotFoundException while the
        /// form is being built, not later when it is shown.
        /// </summary>
        private IncidentFirstReportForm(IDictionary<string, string> resources)
        {
            // Name and the settings entity name are fixed English identifiers. Only Title and the
            // labels change with language.
            Name = "Report Incident";

            // Title is a literal expression that holds the translated string itself, so the
            // language is fixed into this instance at construction; a form built with "fr" keeps
            // French labels for its whole life. This is the first resources lookup, so a table
            // missing "Form_Title" throws before any container is created.
            Title = new LiteralValueConfigurationExpression<string>(resources["Form_Title"]);

            // Settings comes from the base class and only its EntityName is assigned here. The
            // value "Incident" is the same text that prefixes the "Incident/Involved" and
            // "Incident/Witness" entity names used for the two repeating relationships further
            // down.
            Settings.EntityName = "Incident";

            // The single page that holds everything, with the general fields first and the two
            // repeating relationships after them.
            Container container = Container.Create(ContainerType.Page);
            // The page Name is an English identifier rather than a resource lookup, so it is the
            // same in every language table and the page itself gets no localized Title.
            container.Name = "First Report";
            // The page is added to Containers before any of its children exist; every later
            // AddContainer call attaches to this same container object or to containers under it,
            // which is how the whole tree reaches the form.
            Containers.Add(container);

            // The page head groups the single-value fields of the incident itself.
            Container pageHead = Container.Create(ContainerType.PageHead);
            // Like the page, the page head's Name is fixed text and it is given no Title from the
            // resource table.
            pageHead.Name = "General Information";
            // The page head is the first child added to the page, ahead of the Involved and
            // Witness relationships that are added to the same page near the end of the
            // constructor.
            container.AddContainer(pageHead);

            // headerContainer is one local variable reused for every header in the constructor.
            // Each reassignment starts a new header, so whenever a later statement copies
            // headerContainer.Name it reads the header created most recently, not an earlier one.
            Container headerContainer = Container.Create(ContainerType.Header);
            // This Name is the identifier, which the text field below also takes; the visible
            // label is set separately from the table on the next statement.
            headerContainer.Name = "Title";
            // Each header carries a Name for identity and a Title for display, and only the Title
            // changes with the chosen table, for example "Titre" with "fr" or "Judul" with "id".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Title"]);
            // Children are added to the page head in this sequence: Title, Description, the Image
            // relationship, Incident Type, Location, On Premises, Off Premises Location, Incident
            // Date, Reported By, Reported Date and Responsible Investigation.
            pageHead.AddContainer(headerContainer);

            // A single-line title capped at 255 characters. The field takes the header's Name, so
            // renaming the header also renames the field.
            Container field = Container.Create(ContainerType.Field, new FieldSettings()
            {
                FieldType = FieldType.Text,
                Length = 255
            });
            // The copy reads Name after the header's Name was assigned above, which is what gives
            // the field the value "Title"; moving this statement before that assignment would read
            // the header's Name before it was set.
            field.Name = headerContainer.Name;
            // The field container is wrapped in a Field before it is added, while headers are
            // added unwrapped. Every field in this constructor is wrapped the same way, and every
            // relationship container is wrapped in a Relationship.
            headerContainer.AddContainer(new Field(field));

            // Reassigning the variable leaves the Title header already attached to the page head;
            // only the local reference moves on to the new Description header.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Description";
            // The label comes from the Datapoint_Description key, for example "Beschreibung" in
            // the "de" table and "Descrição" in the "pt" table.
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Description"]);
            // Description becomes the second child of the page head, directly after the Title
            // header.
            pageHead.AddContainer(headerContainer);

            // No Length is set, unlike Title, so the description is not capped at 255 here.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Text
            });
            // As with Title, the field copies its header's Name, so it is named "Description".
            field.Name = headerContainer.Name;
            // The description field is the only child of its header.
            headerContainer.AddContainer(new Field(field));

            // Images hang off the page head as a related Image entity, with a default
            // RelationshipView.
            var imageRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "Image",
                View = new RelationshipView()
            });
            // The relationship is named "Image", the same text as its EntityName. It has no header
            // of its own and is given no Title, so no resource key is involved in it.
            imageRelationshipContainer.Name = "Image";
            // Unlike the other page head relationships, which each sit inside a header, this one
            // is added to the page head directly.
            pageHead.AddContainer(new Relationship(imageRelationshipContainer));

            // A Text field capped at 255 characters, added as a child of the Image relationship
            // container rather than of the page head, so it sits one level below the incident's
            // own fields.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Text,
                Length = 255
            });
            // The Text field under the Image relationship is named ImageData.
            field.Name = "ImageData";
            // This is the first of the two fields added under the Image relationship.
            imageRelationshipContainer.AddContainer(new Field(field));

            // The second child of the Image relationship uses FieldType.ImageData and sets no
            // Length, unlike the Text field just before it.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.ImageData
            });
            // This ImageData-typed field is also given the Name ImageData.
            field.Name = "ImageData";
            // After this, the Image relationship holds two fields, in the order they were added.
            imageRelationshipContainer.AddContainer(new Field(field));

            // The header Name "Incident Type" has a space, while its relationship below is named
            // "IncidentType" without one; only the spaceless name is read by the Involved
            // expressions.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Incident Type";
            // The header label comes from Datapoint_IncidentType, for example "Type d'incident" in
            // the "fr" table.
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_IncidentType"]);
            // Incident Type is added after the Image relationship, making it the fourth child of
            // the page head.
            pageHead.AddContainer(headerContainer);

            // Incident types come from List Items of type "incidenttype" that are active. They are
            // sorted by Sequence and then by Title, so equal sequences fall back to alphabetical
            // order. Minimum 1 with a null Maximum requires at least one type and allows several.
            // This is why later expressions treat the codes as a collection.
            var incidentTypeRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "List Item",
                Minimum = new LiteralValueConfigurationExpression<int?>(1),
                Maximum = new LiteralValueConfigurationExpression<int?>(null),
                Lookup = new RelationshipLookup(
                    new[] 
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "List Type"), 
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>("incidenttype")
                        ),
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "Active"), 
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>(true)
                        )
                    },
                    new[]
                    {
                        new ModelFieldSortClause(new ModelFieldPath("List Item", "Sequence"), new LiteralValueConfigurationExpression<bool>(true)),
                        new ModelFieldSortClause(new ModelFieldPath("List Item", "Title"), new LiteralValueConfigurationExpression<bool>(true))
                    }
                )
            });
            // The name "IncidentType" is the variable read by the Involved Minimum, Maximum and
            // shift-start expressions through its "Code" member. It must stay in step with them.
            incidentTypeRelationshipContainer.Name = "IncidentType";
            // The relationship sits inside the Incident Type header, one level below the page
            // head, yet the Involved Minimum, Maximum and shift start expressions still refer to
            // it only by the name "IncidentType".
            headerContainer.AddContainer(new Relationship(incidentTypeRelationshipContainer));

            // Location header; the relationship inside it copies this Name.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Location";
            // The label comes from Datapoint_Location, for example "Lokasi Kejadian" in the "id"
            // table.
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Location"]);
            // Location follows Incident Type in the page head.
            pageHead.AddContainer(headerContainer);

            // "MinimumLevel" is handed over through the settings dictionary as the string "3"
            // rather than as a number. Any reader of it has to parse it.
            var locationRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings(
                new Dictionary<string, IConfigurationExpression<string>>
                {
                    {
                        "MinimumLevel", new LiteralValueConfigurationExpression<string>("3")
                    }
                })
            {
                // Exactly one active Location is required, since Minimum and Maximum are both 1.
                // Choices are sorted by Title.
                EntityName = "Location",
                Minimum = new LiteralValueConfigurationExpression<int?>(1),
                Maximum = new LiteralValueConfigurationExpression<int?>(1),
                Lookup = new RelationshipLookup(
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("Location", "Active"), 
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>(true)
                        )
                    },
                    new[]
                    {
                        new ModelFieldSortClause(new ModelFieldPath("Location", "Title"), new LiteralValueConfigurationExpression<bool>(true))
                    }
                )
            });
            // The relationship copies the header's Name, "Location", which is also its EntityName,
            // so header, relationship and entity share one name.
            locationRelationshipContainer.Name = headerContainer.Name;
            // The Location relationship is the only child of its header.
            headerContainer.AddContainer(new Relationship(locationRelationshipContainer));

            // The header is named "On Premises" with a space; the Bool field inside it is named
            // differently.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "On Premises";
            // The label comes from Datapoint_OnPremises; several tables phrase it as a question,
            // for example "Wystąpił na terenie firmy?" in "pl".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_OnPremises"]);
            // On Premises is added just before Off Premises Location, the header whose visibility
            // depends on it.
            pageHead.AddContainer(headerContainer);

            // A Bool field that defaults to true. The Off Premises header depends on it.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Bool,
                DefaultValue = new LiteralValueConfigurationExpression<bool>(true)
            }); 
            // The spaceless name is the one that matters: the header is "On Premises", but the
            // Visible test on the next header reads the variable "OnPremises", which matches this
            // field and not the header.
            field.Name = "OnPremises"; 
            // The Bool field is the only child of the On Premises header.
            headerContainer.AddContainer(new Field(field));

            // The header is named "Off Premises Location", yet its label comes from the
            // Datapoint_SpecificLocation key, so label edits must be made under that key in every
            // language table.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Off Premises Location";
            // For example, the "es" table gives "Lugar Específico de la Ocurrencia" for this
            // header.
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_SpecificLocation"]);
            // Visibility reads the variable "OnPremises", the Name of the Bool field below.
            // Renaming that field silently breaks this expression. The field defaults to true, so
            // this header starts hidden and shows only once the box is cleared.
            headerContainer.Visible = new NotOperatorConfigurationExpression(new VariableValueConfigurationExpression<bool>("OnPremises"));
            // The header is added to the page head like any other even though it starts hidden;
            // visibility is an expression evaluated on the header, not a decision about whether
            // the header is added at all.
            pageHead.AddContainer(headerContainer);

            // A Text field capped at 255 characters, the same cap as the title field.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Text,
                Length = 255
            });
            // The field name OffPremisesLocation is set explicitly rather than copied from the
            // header, because the header Name contains spaces.
            field.Name = "OffPremisesLocation";
            // This text field is the only child of the Off Premises Location header.
            headerContainer.AddContainer(new Field(field));

            // Incident Date header, holding the date the incident occurred.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Incident Date";
            // The label comes from Datapoint_IncidentDate; several tables shorten it to a plain
            // word for date, such as "Datum" in "de" and "Data" in "it".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_IncidentDate"]);
            // Incident Date follows Off Premises Location in the page head.
            pageHead.AddContainer(headerContainer);

            // A Date field with no DefaultValue, unlike the report date below, which is given the
            // TODAY variable.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Date
            });
            // The field is named IncidentDate, the header Name without its space.
            field.Name = "IncidentDate";
            // The date field is the only child of the Incident Date header.
            headerContainer.AddContainer(new Field(field));

            // Reported By header; its Person relationship is named ReportedBy.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Reported By";
            // The label comes from Datapoint_ReportedBy, for example "Déclaré par" in "fr".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ReportedBy"]);
            // Reported By follows Incident Date in the page head.
            pageHead.AddContainer(headerContainer);

            // Exactly one active Person is required, offered in Display Name order.
            var reportedByRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "Person",
                Minimum = new LiteralValueConfigurationExpression<int?>(1),
                Maximum = new LiteralValueConfigurationExpression<int?>(1),
                Lookup = new RelationshipLookup(
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("Person", "Active"), 
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>(true)
                        )
                    },
                    new[]
                    {
                        new ModelFieldSortClause(new ModelFieldPath("Person", "Display Name"), new LiteralValueConfigurationExpression<bool>(true))
                    },
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("Person", "Id"), 
                            PredicateOperator.Equal,
                            new VariableValueConfigurationExpression<object>("IDENTITY")
                        )
                    }
                )
            });
            // Of the Person lookups in this form, Reported By is the only one given a third
            // predicate list, which compares Person Id with the IDENTITY variable; the two
            // relationship lookups carry a third list of the same shape comparing Code with
            // EMPLOYEE.
            reportedByRelationshipContainer.Name = "ReportedBy";
            // The ReportedBy relationship is the only child of its header.
            headerContainer.AddContainer(new Relationship(reportedByRelationshipContainer));

            // Reported Date header; its field is named ReportDate, not ReportedDate.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Reported Date";
            // The label comes from Datapoint_ReportDate, for example "Date de la déclaration" in
            // "fr".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ReportDate"]);
            // Reported Date follows Reported By in the page head.
            pageHead.AddContainer(headerContainer);

            // The default comes from the TODAY variable rather than a literal, so it is evaluated
            // when the form is used, not when it is built.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.DateTime,
                DefaultValue = new VariableValueConfigurationExpression<DateTime>("TODAY")
            });
            // Field names here drop spaces and do not always copy the header: this header is
            // "Reported Date" while the field is "ReportDate".
            field.Name = "ReportDate";
            // The DateTime field is the only child of the Reported Date header.
            headerContainer.AddContainer(new Field(field));

            // Responsible Investigation header, the last header in the page head.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Responsible Investigation";
            // The label comes from Datapoint_ResponsibleInvestigation, for example "Responsable de
            // l'enquête" in "fr".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ResponsibleInvestigation"]);
            // This is the last child added to the page head; everything after it is added to the
            // page or to the Involved and Witness relationships.
            pageHead.AddContainer(headerContainer);

            // Exactly one active Person is required here too. This lookup has no third predicate
            // list, unlike Reported By.
            var responsibleInvestigationRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "Person",
                Minimum = new LiteralValueConfigurationExpression<int?>(1),
                Maximum = new LiteralValueConfigurationExpression<int?>(1),
                Lookup = new RelationshipLookup(
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("Person", "Active"),
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>(true)
                        )
                    },
                    new[]
                    {
                        new ModelFieldSortClause(new ModelFieldPath("Person", "Display Name"), new LiteralValueConfigurationExpression<bool>(true))
                    }
                )
            });
            // The relationship is named ResponsibleInvestigation, the header Name without its
            // space.
            responsibleInvestigationRelationshipContainer.Name = "ResponsibleInvestigation";
            // The ResponsibleInvestigation relationship is the only child of its header.
            headerContainer.AddContainer(new Relationship(responsibleInvestigationRelationshipContainer));

            // The count of involved people depends on the codes of the selected incident types. If
            // the selection has INJURY or ILLNESS, Minimum is 1 and Maximum is 1. If it has MVA
            // but neither of those, Minimum is 1 and Maximum is null. With none of the three
            // codes, Minimum is 0 and Maximum is null. The two code lists differ on purpose,
            // because MVA appears only in the Minimum test. For example, an MVA-only report needs
            // at least one involved person and has no fixed upper count. ContainsAny means a
            // single matching code among several selected types is enough.
            var incidentInvolvedRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "Incident/Involved",
                Minimum = new ConditionalOperatorConfigurationExpression<int?>(
                    new ContainsAnyOperatorConfigurationExpression<string>(
                        new VariableValueConfigurationExpression<IEnumerable<string>>("IncidentType", "Code"),
                        new CollectionConfigurationExpression<string>(new IConfigurationExpression<string>[]
                        {
                            new LiteralValueConfigurationExpression<string>("INJURY"),
                            new LiteralValueConfigurationExpression<string>("ILLNESS"),
                            new LiteralValueConfigurationExpression<string>("MVA")
                        }) 
                    ),
                    new LiteralValueConfigurationExpression<int?>(1),
                    new LiteralValueConfigurationExpression<int?>(0)
                ),
                Maximum = new ConditionalOperatorConfigurationExpression<int?>(
                    new ContainsAnyOperatorConfigurationExpression<string>(
                        new VariableValueConfigurationExpression<IEnumerable<string>>("IncidentType", "Code"),
                        new CollectionConfigurationExpression<string>(new IConfigurationExpression<string>[]
                        {
                            new LiteralValueConfigurationExpression<string>("INJURY"),
                            new LiteralValueConfigurationExpression<string>("ILLNESS")
                        })
                    ),
                    new LiteralValueConfigurationExpression<int?>(1),
                    new LiteralValueConfigurationExpression<int?>(null)
                )
            });
            // The Minimum and Maximum above are the only relationship bounds in this form that are
            // not literal values; every other bound is a fixed number or null.
            incidentInvolvedRelationshipContainer.Name = "Involved";
            // The Involved relationship gets its own Title from Template_Involved, whereas the
            // page head relationships are given no Title at all.
            incidentInvolvedRelationshipContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Template_Involved"]);
            // The relationship is added to the page, not the page head, making it a sibling of the
            // page head; the headers that follow are added to this relationship rather than to the
            // page head.
            container.AddContainer(new Relationship(incidentInvolvedRelationshipContainer));

            // This header is named "Involved", the same Name already given to the enclosing
            // relationship.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Involved";
            // The label comes from Datapoint_Involved; its text is the same as Template_Involved
            // in most tables, though "es" differs slightly with "La Persona Implicada".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Involved"]);
            // The first child of the Involved relationship, followed by the relationship, contact,
            // contracting company and shift start headers, in that order.
            incidentInvolvedRelationshipContainer.AddContainer(headerContainer);

            // Lookup with null predicates and null sorts, so this Person lookup adds no filter or
            // order of its own. It allows 0 or 1 person per involved entry.
            var involvedRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "Person",
                Minimum = new LiteralValueConfigurationExpression<int?>(0),
                Maximum = new LiteralValueConfigurationExpression<int?>(1),
                Lookup = new RelationshipLookup(null, null)
            });
            // The Person relationship copies the header's Name, so the enclosing Incident/Involved
            // relationship, this header and this Person relationship are all named "Involved".
            involvedRelationshipContainer.Name = headerContainer.Name;
            // The Person relationship is the only child of the Involved header.
            headerContainer.AddContainer(new Relationship(involvedRelationshipContainer));

            // The header is "Involved Relationship" with a space; the List Item relationship
            // inside it is named "InvolvedRelationship".
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Involved Relationship";
            // The label comes from Datapoint_InvolvedRelationship, for example "Relación de la
            // persona involucrada" in "es".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_InvolvedRelationship"]);
            // Added directly to the Involved relationship, after the Involved header.
            incidentInvolvedRelationshipContainer.AddContainer(headerContainer);

            var involvedRelationshipRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "List Item",
                Minimum = new LiteralValueConfigurationExpression<int?>(0),
                Maximum = new LiteralValueConfigurationExpression<int?>(1),
                Lookup = new RelationshipLookup(
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "List Type"),
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>("personrelationship")
                        ),
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "Active"),
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>(true)
                        )
                    },
                    new[]
                    {
                        new ModelFieldSortClause(new ModelFieldPath("List Item", "Sequence"), new LiteralValueConfigurationExpression<bool>(true)),
                        new ModelFieldSortClause(new ModelFieldPath("List Item", "Title"), new LiteralValueConfigurationExpression<bool>(true))
                    },
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "Code"),
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<string>("EMPLOYEE")
                        )
                    }
                )
            });
            // The name "InvolvedRelationship" is the variable read by the contact, contracting
            // company and shift start Visible expressions below. Renaming it requires changing all
            // three.
            involvedRelationshipRelationshipContainer.Name = "InvolvedRelationship";
            // The relationship is the only child of its header; the expressions that read it sit
            // on later sibling headers under the same Involved relationship.
            headerContainer.AddContainer(new Relationship(involvedRelationshipRelationshipContainer));

            // Involved Contact Information header, shown only for some relationship codes.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Involved Contact Information";
            // The label comes from Datapoint_InvolvedContactInformation, for example "Coordonnées
            // de la personne impliquée" in "fr".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_InvolvedContactInformation"]);
            // Contact details show only for relationship codes PUBLIC, CONTRACTOR or OTHER.
            // EMPLOYEE, the preselected code, does not show them. A relationship with no selection
            // produces no code in the list.
            headerContainer.Visible = new InOperatorConfigurationExpression<string>(
                new VariableValueConfigurationExpression<string>("InvolvedRelationship", "Code"),
                new CollectionConfigurationExpression<string>(new IConfigurationExpression<string>[]
                {
                    new LiteralValueConfigurationExpression<string>("PUBLIC"),
                    new LiteralValueConfigurationExpression<string>("CONTRACTOR"),
                    new LiteralValueConfigurationExpression<string>("OTHER")
                })
            );
            // Like the other Involved headers, this one is added to the Involved relationship, so
            // its Visible test reads the InvolvedRelationship of the same relationship subtree.
            incidentInvolvedRelationshipContainer.AddContainer(headerContainer);

            // A Text field with no Length, the same shape as the description field, so no 255 cap
            // is set on contact details.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Text
            });
            // The field is named InvolvedContactInformation, the header Name without spaces.
            field.Name = "InvolvedContactInformation";
            // The text field is the only child of the contact information header.
            headerContainer.AddContainer(new Field(field));

            // Involved Contracting Company header, for the company of a contractor.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Involved Contracting Company";
            // The label comes from Datapoint_InvolvedContractingCompany, for example
            // "Vertragsunternehmen" in "de".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_InvolvedContractingCompany"]);
            // Shown only for CONTRACTOR. It is an exact code comparison, so the case must match
            // the list item codes.
            headerContainer.Visible = new EqualsOperatorConfigurationExpression<string>(
                new VariableValueConfigurationExpression<string>("InvolvedRelationship", "Code"),
                new LiteralValueConfigurationExpression<string>("CONTRACTOR")
            );
            // Worked case: with code CONTRACTOR both this header and the contact header show; with
            // PUBLIC or OTHER only the contact header shows; with EMPLOYEE neither shows.
            incidentInvolvedRelationshipContainer.AddContainer(headerContainer);

            // Text capped at 255 characters, unlike the uncapped contact information field before
            // it.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Text,
                Length = 255
            });
            // The field is named InvolvedContractingCompany, the header Name without spaces.
            field.Name = "InvolvedContractingCompany";
            // The text field is the only child of the contracting company header.
            headerContainer.AddContainer(new Field(field));

            // Involved Shift Start header, the last header in the Involved relationship.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Involved Shift Start";
            // The label comes from Datapoint_InvolvedShiftStart, for example "Data inizio turno"
            // in "it".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_InvolvedShiftStart"]);
            // This reads the IncidentType codes and the InvolvedRelationship code. Unlike the
            // other In tests, the literal "INJURY" comes first and the code collection second. It
            // asks whether INJURY is among the selected type codes. Swapping the arguments would
            // change the test. Shift start shows only when both hold: the incident includes INJURY
            // and the involved person is an EMPLOYEE.
            headerContainer.Visible = new AndOperatorConfigurationExpression(
                new InOperatorConfigurationExpression<string>(
                    new LiteralValueConfigurationExpression<string>("INJURY"),
                    new VariableValueConfigurationExpression<IEnumerable<string>>("IncidentType", "Code")
                ),
                new EqualsOperatorConfigurationExpression<string>(
                    new VariableValueConfigurationExpression<string>("InvolvedRelationship", "Code"),
                    new LiteralValueConfigurationExpression<string>("EMPLOYEE")
                )
            );
            // Worked cases: types INJURY and MVA with relationship EMPLOYEE show the header;
            // INJURY with CONTRACTOR hides it because the second test fails; MVA alone with
            // EMPLOYEE hides it because the first test fails.
            incidentInvolvedRelationshipContainer.AddContainer(headerContainer);

            // A Date field with no DefaultValue.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Date
            });
            // The field is named InvolvedShiftStart, the header Name without spaces.
            field.Name = "InvolvedShiftStart";
            // The date field is the only child of the shift start header, and it is the last thing
            // added under the Involved relationship.
            headerContainer.AddContainer(new Field(field));

            // Both bounds are null, so no count of witnesses is enforced at this level.
            var incidentWitnessRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "Incident/Witness",
                Minimum = new LiteralValueConfigurationExpression<int?>(null),
                Maximum = new LiteralValueConfigurationExpression<int?>(null)
            });
            // The Witness relationship, like Involved, shares its Name with the header and the
            // Person relationship created inside it.
            incidentWitnessRelationshipContainer.Name = "Witness";
            // The Title comes from Template_Witness, for example "Témoin" in "fr" or "Saksi-saksi"
            // in "id".
            incidentWitnessRelationshipContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Template_Witness"]);
            // Added to the page after Involved, so Witness is the third and last child of the
            // page, following the page head and Involved.
            container.AddContainer(new Relationship(incidentWitnessRelationshipContainer));

            // The header is named "Witness", the same as the enclosing relationship.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Witness";
            // The label comes from Datapoint_Witness, which has the same text as Template_Witness
            // in every table.
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Witness"]);
            // The first child of the Witness relationship, followed by the relationship and
            // contact headers.
            incidentWitnessRelationshipContainer.AddContainer(headerContainer);

            // No Minimum is set, only a Maximum of 1 person per witness entry.
            var witnessRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "Person",
                Maximum = new LiteralValueConfigurationExpression<int?>(1),
                Lookup = new RelationshipLookup(
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("Person", "Active"), 
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>(true)
                        )
                    },
                    new[]
                    {
                        new ModelFieldSortClause(new ModelFieldPath("Person", "Display Name"), new LiteralValueConfigurationExpression<bool>(true))
                    }
                )
            });
            // The Person relationship copies the header's Name, so it is also named "Witness".
            witnessRelationshipContainer.Name = headerContainer.Name;
            // The Person relationship is the only child of the Witness header.
            headerContainer.AddContainer(new Relationship(witnessRelationshipContainer));

            // The header is "Witness Relationship" with spaces; the List Item relationship inside
            // it is named "WitnessRelationship".
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Witness Relationship";
            // The label comes from Datapoint_WitnessRelationship, for example "Lien du témoin" in
            // "fr".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_WitnessRelationship"]);
            // Added directly to the Witness relationship, after the Witness header.
            incidentWitnessRelationshipContainer.AddContainer(headerContainer);

            // No Minimum is set here either. At most one relationship item is allowed per witness.
            var witnessRelationshipRelationshipContainer = Container.Create(ContainerType.Relationship, new RelationshipSettings()
            {
                EntityName = "List Item",
                Maximum = new LiteralValueConfigurationExpression<int?>(1),
                Lookup = new RelationshipLookup(
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "List Type"),
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>("personrelationship")
                        ),
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "Active"),
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<object>(true)
                        )
                    },
                    new[]
                    {
                        new ModelFieldSortClause(new ModelFieldPath("List Item", "Sequence"), new LiteralValueConfigurationExpression<bool>(true)),
                        new ModelFieldSortClause(new ModelFieldPath("List Item", "Title"), new LiteralValueConfigurationExpression<bool>(true))
                    },
                    new[]
                    {
                        new ModelFieldPredicateExpression(
                            new ModelFieldPath("List Item", "Code"),
                            PredicateOperator.Equal,
                            new LiteralValueConfigurationExpression<string>("EMPLOYEE")
                        )
                    }
                )
            });
            // The name "WitnessRelationship" is the variable that the witness contact Visible
            // expression reads. Keep the two in step.
            witnessRelationshipRelationshipContainer.Name = "WitnessRelationship";
            // The relationship is the only child of its header; only the witness contact header
            // reads it, since the witness part has no contracting company or shift start header.
            headerContainer.AddContainer(new Relationship(witnessRelationshipRelationshipContainer));

            // Witness Contact Information header, the last header under the Witness relationship.
            headerContainer = Container.Create(ContainerType.Header);
            headerContainer.Name = "Witness Contact Information";
            // The label comes from Datapoint_WitnessContactInformation, for example "Coordonnées
            // du témoin" in "fr".
            headerContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_WitnessContactInformation"]);
            // This uses the same PUBLIC, CONTRACTOR and OTHER rule as the involved contact header,
            // applied to the witness relationship.
            headerContainer.Visible = new InOperatorConfigurationExpression<string>(
                new VariableValueConfigurationExpression<string>("WitnessRelationship", "Code"),
                new CollectionConfigurationExpression<string>(new IConfigurationExpression<string>[]
                {
                    new LiteralValueConfigurationExpression<string>("PUBLIC"),
                    new LiteralValueConfigurationExpression<string>("CONTRACTOR"),
                    new LiteralValueConfigurationExpression<string>("OTHER")
                })
            );
            // This is the last header added to the Witness relationship, and its Visible test
            // reads WitnessRelationship, not InvolvedRelationship.
            incidentWitnessRelationshipContainer.AddContainer(headerContainer);

            // A Text field with no Length, matching the involved contact information field.
            field = Container.Create(ContainerType.Field, new FieldSettings
            {
                FieldType = FieldType.Text
            });
            // The field is named WitnessContactInformation, the header Name without spaces.
            field.Name = "WitnessContactInformation";
            // This is the final container added, which completes the tree that the constructor
            // builds.
            headerContainer.AddContainer(new Field(field));
        }

        /// <summary>
        /// Resolves a language code to its label table, and never returns null. An unknown code, or
        /// one that is only partly matched, falls back to DefaultResources. The argument must not
        /// be null, because Dictionary.TryGetValue throws ArgumentNullException on a null key.
        /// </summary>
        private static IDictionary<string, string> GetResources(string languageCode)
        {
            // Starting from null means the return below needs only one test to tell a hit from a
            // miss.
            IDictionary<string, string> resources = null;
            // The bool result is ignored and the out value alone decides the outcome: "de" sets
            // the German table, while "xx" sets nothing, leaves null and leads to the English
            // table.
            Resources.TryGetValue(languageCode, out resources);
            // TryGetValue leaves resources null when the code is absent, and this null check turns
            // that miss into the English fallback.
            return (resources != null) ? resources : DefaultResources;
        }
    }
}
