/*
 * Builds the configuration for a near-miss first report form, with its visible labels drawn from
 * one of thirteen built-in language tables. The two public constructors pick a table: English
 * directly, or another language by code through GetResources. Both hand the table to the private
 * constructor, which reads each label key and builds one page tree. That tree holds a General
 * Information section of data points, each with a field or a relationship lookup, followed by a
 * repeatable Involved template. Visibility and count rules find their inputs by the Name values
 * given to fields and relationships, so those names link parts of the tree that are built in
 * different places.
 */
using System.Collections.Generic;
using PrineVan.Core.Configuration.Expressions;
using PrineVan.Mobile.Hub.Configuration.Models;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Expressions;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Forms.Default
{
    /// <summary>
    /// Form definition whose state lives in inherited members such as Name, Title, Settings and
    /// Containers. This class sets them only in its private constructor, and only the static label
    /// tables are built outside it.
    /// </summary>
    internal class NearMissFirstReportForm : DefaultFormBase
    {
        /// <summary>
        /// English labels. They serve as the "en" entry and as the fallback for any language code
        /// that has no table. The field is internal, so other code in the assembly can read it, and
        /// any key added here must also be added to every other language table.
        /// </summary>
        internal static readonly IDictionary<string, string> DefaultResources;

        /// <summary>
        /// Maps a language code to a label table. Every table must hold every key that the private
        /// constructor reads. A missing key makes the indexer throw KeyNotFoundException while the
        /// form is being built, and no per-key fallback to English exists.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, string>> Resources;

        /// <summary>
        /// Builds all label tables once per AppDomain before first use. Every table uses the same
        /// sixteen keys, with "Template_Involved" and "Datapoint_Involved" kept separate so the
        /// page title and the field title can differ, as they do in Spanish.
        /// </summary>
        static NearMissFirstReportForm()
        {
            // DefaultResources must be filled before Resources, because the "en" entry below
            // stores this same dictionary object. If Resources were built first, "en" would be
            // stored as null. Because the English table is shared rather than duplicated, a change
            // to it shows through both fields.
            DefaultResources = new Dictionary<string, string>
                {
                    { "Form_Title", "Near Miss" },
                    { "Datapoint_Title", "Title" },
                    { "Datapoint_Description", "Description" },
                    { "Datapoint_IncidentType", "Incident Type" },
                    { "Datapoint_Location", "Location of Near Miss" },
                    { "Datapoint_OnPremises", "Occurred on Company Premises" },
                    { "Datapoint_SpecificLocation", "Specific Location of Occurrence" },
                    { "Datapoint_IncidentDate", "Date of Occurrence" },
                    { "Datapoint_ReportedBy", "Reported By" },
                    { "Datapoint_ReportDate", "Date Reported" },
                    { "Datapoint_ResponsibleInvestigation", "Responsible for Investigation" },
                    { "Template_Involved", "Person Involved" },
                    { "Datapoint_Involved", "Person Involved" },
                    { "Datapoint_InvolvedRelationship", "Relationship of Person Involved" },
                    { "Datapoint_InvolvedContactInformation", "Contact Information of Person Involved" },
                    { "Datapoint_InvolvedContractingCompany", "Contracting Company" }
                };

            // The key comparer ignores case under the current culture, so "FR" and "fr" find the
            // same table. Keys are bare language codes, such as "pt", not region-qualified ones,
            // such as "pt-BR". A code with a region suffix does not match and falls back to
            // English in GetResources.
            Resources = new Dictionary<string, IDictionary<string, string>>(System.StringComparer.CurrentCultureIgnoreCase)
                {
                    { "en", DefaultResources },
                    {
                        "fr", new Dictionary<string, string>
                            {
                                { "Form_Title", "Quasi-incident" },
                                { "Datapoint_Title", "Titre" },
                                { "Datapoint_Description", "Description" },
                                { "Datapoint_IncidentType", "Type d'incident" },
                                { "Datapoint_Location", "Emplacement de Quasi-incident" },
                                { "Datapoint_OnPremises", "Survenu sur les lieux de la société" },
                                { "Datapoint_SpecificLocation", "Emplacement spécifique de l'événement" },
                                { "Datapoint_IncidentDate", "Date de l'incident" },
                                { "Datapoint_ReportedBy", "Déclaré par" },
                                { "Datapoint_ReportDate", "Date de la déclaration" },
                                { "Datapoint_ResponsibleInvestigation", "Personne responsable de l'enquête du quasi-incident" },
                                { "Template_Involved", "Personne impliquée" },
                                { "Datapoint_Involved", "Personne impliquée" },
                                { "Datapoint_InvolvedRelationship", "Lien avec l'entreprise de la personne impliquée" },
                                { "Datapoint_InvolvedContactInformation", "Coordonnées de la personne impliquée" },
                                { "Datapoint_InvolvedContractingCompany", "Entreprise contractante" }
                            }
                    },
                    {
                        "es", new Dictionary<string, string>
                            {
                                { "Form_Title", "Casi Incidente" },
                                { "Datapoint_Title", "Título" },
                                { "Datapoint_Description", "Descripcion" },
                                { "Datapoint_IncidentType", "Tipo de Incidente" },
                                { "Datapoint_Location", "Lugar de Casi Incidente" },
                                { "Datapoint_OnPremises", "Ocurrió en Dependencias de la Compañía" },
                                { "Datapoint_SpecificLocation", "Lugar Específico de la Ocurrencia" },
                                { "Datapoint_IncidentDate", "Fecha de la Ocurrencia" },
                                { "Datapoint_ReportedBy", "Informado Por" },
                                { "Datapoint_ReportDate", "Fecha Reportada" },
                                { "Datapoint_ResponsibleInvestigation", "Responsable de la Investigación del Casi Incidente" },
                                { "Template_Involved", "Persona Implicada" },
                                { "Datapoint_Involved", "La Persona Implicada" },
                                { "Datapoint_InvolvedRelationship", "Relación de la persona involucrada" },
                                { "Datapoint_InvolvedContactInformation", "Información de Contacto de la Persona Involucrada" },
                                { "Datapoint_InvolvedContractingCompany", "Compañía Contratante" }
                            }
                    },
                    {
                        "de", new Dictionary<string, string>
                            {
                                { "Form_Title", "Beinaheunfall" },
                                { "Datapoint_Title", "Titel" },
                                { "Datapoint_Description", "Beschreibung" },
                                { "Datapoint_IncidentType", "Vorfalltyp" },
                                { "Datapoint_Location", "Standort für Beinaheunfall" },
                                { "Datapoint_OnPremises", "Auf Firmengelände eingetreten?" },
                                { "Datapoint_SpecificLocation", "Spezifischer Standort des Vorfalls" },
                                { "Datapoint_IncidentDate", "Datum" },
                                { "Datapoint_ReportedBy", "Berichtet Durch" },
                                { "Datapoint_ReportDate", "Berichtszeitpunkt" },
                                { "Datapoint_ResponsibleInvestigation", "Verantwortlich Für Vorfalluntersuchung" },
                                { "Template_Involved", "Beteiligte Person" },
                                { "Datapoint_Involved", "Beteiligte Person" },
                                { "Datapoint_InvolvedRelationship", "Beziehung der Beteiligten Person" },
                                { "Datapoint_InvolvedContactInformation", "Kontaktdaten der Beteiligten Person" },
                                { "Datapoint_InvolvedContractingCompany", "Vertragsunternehmen" }
                            }
                    },
                    {
                        "id", new Dictionary<string, string>
                            {
                                { "Form_Title", "Hampir mengenai sasaran" },
                                { "Datapoint_Title", "Judul" },
                                { "Datapoint_Description", "Deskripsi" },
                                { "Datapoint_IncidentType", "Jenis Kejadian" },
                                { "Datapoint_Location", "Lokasi Hampir mengenai sasaran" },
                                { "Datapoint_OnPremises", "Terjadi pada Ruang lingkung Perusahaan?" },
                                { "Datapoint_SpecificLocation", "Lokasi Spesifik Kejadian" },
                                { "Datapoint_IncidentDate", "Tanggal" },
                                { "Datapoint_ReportedBy", "Dilaporkan Oleh" },
                                { "Datapoint_ReportDate", "Tanggal yang Dilaporkan" },
                                { "Datapoint_ResponsibleInvestigation", "Bertanggung-jawab untuk Penyelidikan Rinci Kejadian" },
                                { "Template_Involved", "Orang yang Terlibat" },
                                { "Datapoint_Involved", "Orang yang Terlibat" },
                                { "Datapoint_InvolvedRelationship", "Hubungan Orang yang Terlibat" },
                                { "Datapoint_InvolvedContactInformation", "Kontak Informasi Orang yang Terlibat" },
                                { "Datapoint_InvolvedContractingCompany", "Perusahaan Kontraktor" }
                            }
                    },
                    {
                        "it", new Dictionary<string, string>
                            {
                                { "Form_Title", "Infortunio Quasi Mancato" },
                                { "Datapoint_Title", "Titolo" },
                                { "Datapoint_Description", "Descrizione" },
                                { "Datapoint_IncidentType", "Tipo di Incidente" },
                                { "Datapoint_Location", "Sede di Infortunio Quasi Mancato" },
                                { "Datapoint_OnPremises", "Si è verificato nelle strutture aziendali?" },
                                { "Datapoint_SpecificLocation", "Sede specifica dell'evento" },
                                { "Datapoint_IncidentDate", "Data" },
                                { "Datapoint_ReportedBy", "Segnalato da" },
                                { "Datapoint_ReportDate", "Data segnalata" },
                                { "Datapoint_ResponsibleInvestigation", "Responsabile dell'Indagine sull'infortunio" },
                                { "Template_Involved", "Persona coinvolta" },
                                { "Datapoint_Involved", "Persona coinvolta" },
                                { "Datapoint_InvolvedRelationship", "Rapporto della persona coinvolta" },
                                { "Datapoint_InvolvedContactInformation", "Informazioni di contatto della persona coinvolta" },
                                { "Datapoint_InvolvedContractingCompany", "Azienda committente" }
                            }
                    },
                    {
                        "ja", new Dictionary<string, string>
                            {
                                { "Form_Title", "ヒヤリハット" },
                                { "Datapoint_Title", "タイトル" },
                                { "Datapoint_Description", "説明" },
                                { "Datapoint_IncidentType", "インシデントタイプ" },
                                { "Datapoint_Location", "ヒヤリハットの場所" },
                                { "Datapoint_OnPremises", "会社敷地内で発生しましたか？" },
                                { "Datapoint_SpecificLocation", "特定の発生場所" },
                                { "Datapoint_IncidentDate", "日付" },
                                { "Datapoint_ReportedBy", "報告者" },
                                { "Datapoint_ReportDate", "報告日" },
                                { "Datapoint_ResponsibleInvestigation", "インシデントの調査責任者" },
                                { "Template_Involved", "関与した者" },
                                { "Datapoint_Involved", "関与した者" },
                                { "Datapoint_InvolvedRelationship", "関与した者の関係" },
                                { "Datapoint_InvolvedContactInformation", "関与した者の連絡先情報" },
                                { "Datapoint_InvolvedContractingCompany", "請負会社" }
                            }
                    },
                    {
                        "ko", new Dictionary<string, string>
                            {
                                { "Form_Title", "위기일발" },
                                { "Datapoint_Title", "제목" },
                                { "Datapoint_Description", "상세설명" },
                                { "Datapoint_IncidentType", "사고 유형" },
                                { "Datapoint_Location", "위기일발의 위치" },
                                { "Datapoint_OnPremises", "회사와 관련해서 발생한?" },
                                { "Datapoint_SpecificLocation", "발생 특정 위치" },
                                { "Datapoint_IncidentDate", "날짜" },
                                { "Datapoint_ReportedBy", "보고자" },
                                { "Datapoint_ReportDate", "보고된 날짜." },
                                { "Datapoint_ResponsibleInvestigation", "사고 조사의 책임이 있는" },
                                { "Template_Involved", "관련자" },
                                { "Datapoint_Involved", "관련자" },
                                { "Datapoint_InvolvedRelationship", "관련자 관계" },
                                { "Datapoint_InvolvedContactInformation", "관련된 사람의 연락처 정보" },
                                { "Datapoint_InvolvedContractingCompany", "도급 업체" }
                            }
                    },
                    {
                        "pl", new Dictionary<string, string>
                            {
                                { "Form_Title", "Sytuacja zagrożenia" },
                                { "Datapoint_Title", "Tytuł" },
                                { "Datapoint_Description", "Opis" },
                                { "Datapoint_IncidentType", "Rodzaj wypadku" },
                                { "Datapoint_Location", "Miejsce Sytuacja zagrożenia" },
                                { "Datapoint_OnPremises", "Wystąpił na terenie firmy?" },
                                { "Datapoint_SpecificLocation", "Konkretne miejsce wydarzenia" },
                                { "Datapoint_IncidentDate", "Data" },
                                { "Datapoint_ReportedBy", "Zgłoszony przez" },
                                { "Datapoint_ReportDate", "Data zgłoszenia" },
                                { "Datapoint_ResponsibleInvestigation", "Odpowiedzialny za badanie wypadku" },
                                { "Template_Involved", "Osoba uczestnicząca" },
                                { "Datapoint_Involved", "Osoba uczestnicząca" },
                                { "Datapoint_InvolvedRelationship", "Związek osoby uczestniczącej" },
                                { "Datapoint_InvolvedContactInformation", "Informacje kontaktowe osoby uczestniczącej" },
                                { "Datapoint_InvolvedContractingCompany", "Firma zamawiająca" }
                            }
                    },
                    {
                        "pt", new Dictionary<string, string>
                            {
                                { "Form_Title", "Quase Acidente" },
                                { "Datapoint_Title", "Título" },
                                { "Datapoint_Description", "Descrição" },
                                { "Datapoint_IncidentType", "Tipo de Incidente" },
                                { "Datapoint_Location", "Local do Quase Acidente" },
                                { "Datapoint_OnPremises", "Ocorreu em Locais da Empresa?" },
                                { "Datapoint_SpecificLocation", "Local Específico da Ocorrência" },
                                { "Datapoint_IncidentDate", "Data" },
                                { "Datapoint_ReportedBy", "Relatado Por" },
                                { "Datapoint_ReportDate", "Data da Comunicação" },
                                { "Datapoint_ResponsibleInvestigation", "Responsável pela Investigação do Incidente" },
                                { "Template_Involved", "Pessoa Envolvida" },
                                { "Datapoint_Involved", "Pessoa Envolvida" },
                                { "Datapoint_InvolvedRelationship", "Relacionamento da Pessoa Envolvida" },
                                { "Datapoint_InvolvedContactInformation", "Informações de Contato da Pessoa Envolvida" },
                                { "Datapoint_InvolvedContractingCompany", "Empresa Contratante" }
                            }
                    },
                    {
                        "th", new Dictionary<string, string>
                            {
                                { "Form_Title", "การเกือบสูญเสีย" },
                                { "Datapoint_Title", "ชื่อเรื่อง" },
                                { "Datapoint_Description", "คำอธิบาย" },
                                { "Datapoint_IncidentType", "ประเภทอุบัติการณ์" },
                                { "Datapoint_Location", "ที่ตั้งของ การเกือบสูญเสีย" },
                                { "Datapoint_OnPremises", "เกิดขึ้นในอาคารสถานที่ของบริษัทหรือไม่?" },
                                { "Datapoint_SpecificLocation", "ที่ตั้งเฉพาะของการเหตุการณ์ที่เกิดขึ้น" },
                                { "Datapoint_IncidentDate", "วันที่" },
                                { "Datapoint_ReportedBy", "รายงานโดย" },
                                { "Datapoint_ReportDate", "วันที่รายงาน" },
                                { "Datapoint_ResponsibleInvestigation", "รับผิดชอบสำหรับการสืบสวนอุบัติการณ์" },
                                { "Template_Involved", "บุคคลที่เกี่ยวข้อง" },
                                { "Datapoint_Involved", "บุคคลที่เกี่ยวข้อง" },
                                { "Datapoint_InvolvedRelationship", "ความสัมพันธ์ของบุคคลที่เกี่ยวข้อง" },
                                { "Datapoint_InvolvedContactInformation", "ข้อมูลติดต่อของบุคคลที่เกี่ยวข้อง" },
                                { "Datapoint_InvolvedContractingCompany", "บริษัทที่ทำสัญญา" }
                            }
                    },
                    {
                        "tr", new Dictionary<string, string>
                            {
                                { "Form_Title", "Tehlikeli yaklaşma" },
                                { "Datapoint_Title", "Başlık" },
                                { "Datapoint_Description", "Tanım" },
                                { "Datapoint_IncidentType", "Olay Türü" },
                                { "Datapoint_Location", "Tehlikeli yaklaşma Lokasyonu" },
                                { "Datapoint_OnPremises", "Şirket bina ve eklentilerinde mi meydana geldi?" },
                                { "Datapoint_SpecificLocation", "Hadisenin Kesin Lokasyonu" },
                                { "Datapoint_IncidentDate", "Tarih" },
                                { "Datapoint_ReportedBy", "Rapor eden" },
                                { "Datapoint_ReportDate", "Raporlama Tarihi" },
                                { "Datapoint_ResponsibleInvestigation", "Olay Araştırma Sorumlusu" },
                                { "Template_Involved", "İlgili Kişi" },
                                { "Datapoint_Involved", "İlgili Kişi" },
                                { "Datapoint_InvolvedRelationship", "İlgili Kişi ile İlişkisi" },
                                { "Datapoint_InvolvedContactInformation", "İlgili kişilerin İletişim Bilgileri" },
                                { "Datapoint_InvolvedContractingCompany", "Üstlenici Firma" }
                            }
                    },
                    {
                        "zh", new Dictionary<string, string>
                            {
                                { "Form_Title", "未遂事件" },
                                { "Datapoint_Title", "标题" },
                                { "Datapoint_Description", "说明" },
                                { "Datapoint_IncidentType", "事故类型" },
                                { "Datapoint_Location", "未遂事件的位置" },
                                { "Datapoint_OnPremises", "发生在公司经营场所？" },
                                { "Datapoint_SpecificLocation", "具体事件位置" },
                                { "Datapoint_IncidentDate", "日期" },
                                { "Datapoint_ReportedBy", "报告人" },
                                { "Datapoint_ReportDate", "报告的日期" },
                                { "Datapoint_ResponsibleInvestigation", "负责事故调查" },
                                { "Template_Involved", "相关人员" },
                                { "Datapoint_Involved", "相关人员" },
                                { "Datapoint_InvolvedRelationship", "相关人员的关系" },
                                { "Datapoint_InvolvedContactInformation", "相关人员联系信息" },
                                { "Datapoint_InvolvedContractingCompany", "承包公司" }
                            }
                    }
                };
        }

        /// <summary>
        /// Builds the form with the English labels without a dictionary lookup.
        /// </summary>
        public NearMissFirstReportForm()
            : this(DefaultResources)
        {
        }

        /// <summary>
        /// Builds the form with labels for the given language code. Unknown codes get English.
        /// Passing null makes the dictionary lookup in GetResources throw ArgumentNullException.
        /// </summary>
        public NearMissFirstReportForm(string languageCode)
            : this(GetResources(languageCode))
        {
        }

        /// <summary>
        /// Builds the whole container tree: one page holding a "General Information" section,
        /// followed by the "Involved" template. Children are added in display order, so reordering
        /// the AddContainer calls reorders the form. The Name values are fixed English identifiers
        /// that do not depend on the language, while Title values come from the chosen labels.
        /// </summary>
        private NearMissFirstReportForm(IDictionary<string, string> resources)
        {
            // The Name and EntityName stay in English for every language, so stored records share
            // one identity whatever the display language.
            Name = "Report Near Miss";
            // Each Title in this form is a literal expression built from a table entry, so the
            // label is fixed when the form is constructed. For example, with "fr" the shown title
            // is "Quasi-incident", while Name stays "Report Near Miss".
            Title = new LiteralValueConfigurationExpression<string>(resources["Form_Title"]);

            // The entity name is written into the inherited Settings object rather than into a new
            // settings instance, so this assignment changes only EntityName on that object.
            this.Settings.EntityName = "Near Miss";

            // Creates the "First Report" container.
            var firstReportContainer = Container.Create(ContainerType.Page);
            // The page gets no Title, so none of the label tables has a key for it, and its fixed
            // Name is the only text it carries.
            firstReportContainer.Name = "First Report";
            // Only this page goes straight into the form's Containers. Each later container in
            // this constructor is nested under the page, or under one of its descendants, through
            // AddContainer.
            Containers.Add(firstReportContainer);

            // Creates the "General Information" container.
            var generalInformationContainer = Container.Create(ContainerType.Section);
            // Like the page, the section has a fixed English Name and no Title, so it needs no
            // entry in the label tables.
            generalInformationContainer.Name = "General Information";
            // The section is the page's first child, so it comes before the Involved template,
            // which is added to the page near the end of the constructor.
            firstReportContainer.AddContainer(generalInformationContainer);

            // Creates the "Title" datapoint.
            var titleDataPointContainer = Container.Create(ContainerType.DataPoint);
            // Each data point below follows the same steps. It is created, given a fixed Name and
            // a Title from the label table, and added to its parent. Then the field or
            // relationship that holds its value is created and added inside it.
            titleDataPointContainer.Name = "Title";
            // Datapoint_Title is only the label key. The data point named "Title" is a separate
            // thing from the form's own Title property set above, though both are literal
            // expressions.
            titleDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Title"]);
            // As the section's first child, Title is the first data point of General Information.
            generalInformationContainer.AddContainer(titleDataPointContainer);
            // Names the field after its data point ("Title"), so the stored value and the data
            // point share one identifier. The text is capped at 255 characters.
            var titleFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Text, Length = 255 });
            titleFieldContainer.Name = titleDataPointContainer.Name;
            // Fields are attached through the Field constructor, and relationships through
            // Relationship. Each field and relationship in this form is wrapped this way before
            // AddContainer.
            titleDataPointContainer.AddContainer(new Field(titleFieldContainer));

            // Creates the "Description" datapoint.
            var descriptionDataPointContainer = Container.Create(ContainerType.DataPoint);
            // As with Title, the data point and its field share the Name "Description", so one
            // identifier serves for both.
            descriptionDataPointContainer.Name = "Description";
            descriptionDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Description"]);
            // Added second, so Description follows Title in the section.
            generalInformationContainer.AddContainer(descriptionDataPointContainer);
            // No Length is set, unlike the 255 cap on the title, so the description is not limited
            // here.
            var descriptionFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Text });
            // Copying the data point's Name keeps the field name equal to it, so renaming the data
            // point above also renames the field.
            descriptionFieldContainer.Name = descriptionDataPointContainer.Name;
            descriptionDataPointContainer.AddContainer(new Field(descriptionFieldContainer));

            // Creates the "Image" datapoint.
            var imageRelationshipContainer = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings { EntityName = "Image", View = new RelationshipView() });
            // The Image relationship sits directly in the section, not inside a data point. It
            // gets no Title, so no label key is read for it.
            imageRelationshipContainer.Name = "Image";
            // This relationship has a RelationshipView but sets no Minimum, Maximum or Lookup,
            // unlike the other relationships in this form.
            generalInformationContainer.AddContainer(new Relationship(imageRelationshipContainer));
            var imageDataFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Text, Length = 255 });
            imageDataFieldContainer.Name = "ImageData";
            imageRelationshipContainer.AddContainer(new Field(imageDataFieldContainer));
            // The variable is reassigned here, so from this point it refers to the second field
            // container. The first container stays attached to the relationship through the Field
            // already added above.
            imageDataFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Image });
            imageDataFieldContainer.Name = "ImageData";
            imageRelationshipContainer.AddContainer(new Field(imageDataFieldContainer));

            // Creates the "Incident Type" datapoint.
            var incidentTypeDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The spaced Name belongs to the data point only. The relationship inside it gets the
            // unspaced name that the Involved template's Maximum rule reads.
            incidentTypeDataPointContainer.Name = "Incident Type";
            // For "de" this label reads "Vorfalltyp", and for "ja" it reads "インシデントタイプ". The Name
            // stays "Incident Type" in every language.
            incidentTypeDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_IncidentType"]);
            generalInformationContainer.AddContainer(incidentTypeDataPointContainer);
            // Requires at least one active incident type. No upper limit is set, so several types
            // may be picked. Choices are sorted by Sequence and then by Title, both ascending,
            // because the true flag marks the ascending direction used in every sort clause here.
            var incidentTypeRelationship = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings
                    {
                        EntityName = "List Item",
                        Minimum = new LiteralValueConfigurationExpression<int?>(1),
                        Maximum = new LiteralValueConfigurationExpression<int?>(null),
                        Lookup = new RelationshipLookup(
                            new IModelFieldPredicateExpression[]
                                {
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("List Item", "List Type"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<object>("incidenttype")),
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("List Item", "Active"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<object>(true))
                                },
                            new[]
                                {
                                    new ModelFieldSortClause(
                                        new ModelFieldPath("List Item", "Sequence"),
                                        new LiteralValueConfigurationExpression<bool>(true)),
                                    new ModelFieldSortClause(
                                        new ModelFieldPath("List Item", "Title"),
                                        new LiteralValueConfigurationExpression<bool>(true))
                                })
                    });
            // Renamed "IncidentType" so the Maximum rule on the Involved template can read it as a
            // variable. The data point keeps the spaced name "Incident Type".
            incidentTypeRelationship.Name = "IncidentType";
            // The relationship, not the data point, holds the chosen list items. The Involved
            // template reads it through its "Code" member as a collection of strings, which fits
            // having no upper bound here: picking several types yields several codes to test.
            incidentTypeDataPointContainer.AddContainer(new Relationship(incidentTypeRelationship));

            // Creates the "Location" datapoint.
            var locationDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point and the relationship inside it both end up named "Location".
            locationDataPointContainer.Name = "Location";
            // The label differs by language, for example "Lugar de Casi Incidente" in Spanish,
            // while the Name stays "Location".
            locationDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Location"]);
            // Location follows Incident Type and comes before On Premises in display order.
            generalInformationContainer.AddContainer(locationDataPointContainer);
            // Minimum and Maximum of 1 make exactly one active Location required. Locations are
            // listed by Title.
            var locationRelationship = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings
                    {
                        EntityName = "Location",
                        Minimum = new LiteralValueConfigurationExpression<int?>(1),
                        Maximum = new LiteralValueConfigurationExpression<int?>(1),
                        Lookup = new RelationshipLookup(
                            new IModelFieldPredicateExpression[]
                                {
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("Location", "Active"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<object>(true))
                                },
                            new[]
                                {
                                    new ModelFieldSortClause(
                                        new ModelFieldPath("Location", "Title"),
                                        new LiteralValueConfigurationExpression<bool>(true))
                                })
                    });
            // Takes the data point Name, "Location", which needs no separate variable name because
            // it has no space.
            locationRelationship.Name = locationDataPointContainer.Name;
            // The relationship is wrapped and added only after its Name is set. The same order is
            // kept for every relationship in this form.
            locationDataPointContainer.AddContainer(new Relationship(locationRelationship));

            // Creates the "On Premises" datapoint.
            var onPremisesDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point keeps a spaced Name, while its field below is named "OnPremises".
            // Only the field name is the variable used by the visibility rule on Off Premises
            // Location.
            onPremisesDataPointContainer.Name = "On Premises";
            onPremisesDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_OnPremises"]);
            // On Premises is added just before Off Premises Location, the data point whose
            // visibility it controls.
            generalInformationContainer.AddContainer(onPremisesDataPointContainer);
            // Defaults to true, so the off-premises location field starts hidden.
            var onPremisesFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Boolean, DefaultValue = new LiteralValueConfigurationExpression<bool>(true) });
            onPremisesFieldContainer.Name = "OnPremises";
            // The Boolean field is the only content of this data point.
            onPremisesDataPointContainer.AddContainer(new Field(onPremisesFieldContainer));

            // Creates the "Off Premises Location" datapoint.
            var offPremisesLocationDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The label for this data point comes from the Datapoint_SpecificLocation key rather
            // than a key named after the data point, so here the table key and the Name do not
            // match.
            offPremisesLocationDataPointContainer.Name = "Off Premises Location";
            // In English this reads "Specific Location of Occurrence", and in French "Emplacement
            // spécifique de l'événement".
            offPremisesLocationDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_SpecificLocation"]);
            // Shown only when the "OnPremises" variable is false. That variable is the Boolean
            // field named "OnPremises" below, not the data point "On Premises", so renaming that
            // field would silently break this rule. Because the field defaults to true, this data
            // point starts hidden until the user clears the box.
            offPremisesLocationDataPointContainer.Visible = new NotOperatorConfigurationExpression(new VariableValueConfigurationExpression<bool>("OnPremises"));
            // Added right after On Premises, so the conditional data point sits directly below the
            // checkbox that controls it.
            generalInformationContainer.AddContainer(offPremisesLocationDataPointContainer);
            // This text field has the same 255-character cap as Title and Contracting Company.
            var offPremisesLocationFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Text, Length = 255 });
            // Named without spaces, unlike its data point, to match the naming of the other
            // fields.
            offPremisesLocationFieldContainer.Name = "OffPremisesLocation";
            // The field is the only content of the conditional data point, so hiding the data
            // point hides its input too.
            offPremisesLocationDataPointContainer.AddContainer(new Field(offPremisesLocationFieldContainer));

            // Creates the "Incident Date" datapoint.
            var incidentDateDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point uses a spaced Name, and its field below drops the space.
            incidentDateDataPointContainer.Name = "Incident Date";
            // Several tables give this label as a bare "Date" word, for example "Datum" in German
            // and "日付" in Japanese. English uses the longer "Date of Occurrence".
            incidentDateDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_IncidentDate"]);
            // Incident Date comes before the reporting fields, Reported By and Reported Date.
            generalInformationContainer.AddContainer(incidentDateDataPointContainer);
            // A date only, while the report date below is a DateTime.
            var incidentDateFieldContainer = Container.Create(
                ContainerType.Field,
                new FieldSettings
                {
                    FieldType = FieldType.Date
                });
            // Field names drop the spaces of their data point names, so "Incident Date" becomes
            // "IncidentDate".
            incidentDateFieldContainer.Name = "IncidentDate";
            incidentDateDataPointContainer.AddContainer(new Field(incidentDateFieldContainer));

            // Creates the "Reported By" datapoint.
            var reportedByDataPointContainer = Container.Create(ContainerType.DataPoint);
            // Like the other data points, Reported By has a spaced Name, and its relationship
            // below is named without the space.
            reportedByDataPointContainer.Name = "Reported By";
            // For "pt" this label is "Relatado Por", and for "tr" it is "Rapor eden".
            reportedByDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ReportedBy"]);
            // The lookup below passes three arrays to RelationshipLookup: active-person
            // predicates, a Display Name sort, and an extra predicate array.
            generalInformationContainer.AddContainer(reportedByDataPointContainer);
            // Exactly one active Person is required, listed by Display Name.
            var reportedByRelationship = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings
                {
                    EntityName = "Person",
                    Minimum = new LiteralValueConfigurationExpression<int?>(1),
                    Maximum = new LiteralValueConfigurationExpression<int?>(1),
                    Lookup = new RelationshipLookup(
                        new IModelFieldPredicateExpression[]
                                {
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("Person", "Active"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<object>(true))
                                },
                        new[]
                                {
                                    new ModelFieldSortClause(
                                        new ModelFieldPath("Person", "Display Name"),
                                        new LiteralValueConfigurationExpression<bool>(true))
                                },
                        new[]
                                {
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("Person", "Id"),
                                        PredicateOperator.EqualTo,
                                        new VariableValueConfigurationExpression<object>("IDENTITY"))
                                })
                });
            // Unlike Responsible Investigation, this lookup passes a third predicate array that
            // compares Person Id with the "IDENTITY" variable. Its Active filter and Display Name
            // sort are the same as that lookup's.
            reportedByRelationship.Name = "ReportedBy";
            // As with Location, exactly one person may be linked, because Minimum and Maximum are
            // both 1.
            reportedByDataPointContainer.AddContainer(new Relationship(reportedByRelationship));

            // Creates the "Reported Date" datapoint.
            var reportedDateDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point is "Reported Date", its field is "ReportDate" and its label key is
            // Datapoint_ReportDate. None of the three names is derived from another, so each must
            // be edited on its own.
            reportedDateDataPointContainer.Name = "Reported Date";
            // In Korean this label ends with a period ("보고된 날짜."), taken from the table as it
            // stands.
            reportedDateDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ReportDate"]);
            // Reported Date is added after Reported By and before Responsible Investigation.
            generalInformationContainer.AddContainer(reportedDateDataPointContainer);
            // Defaults from the "TODAY" variable. It stays editable, because only a default is
            // set.
            var reportedDateFieldContainer = Container.Create(
                ContainerType.Field,
                new FieldSettings
                {
                    FieldType = FieldType.DateTime,
                    DefaultValue = new VariableValueConfigurationExpression<System.DateTime>("TODAY")
                });
            // This field is a DateTime, while Incident Date is Date only, so this one can hold a
            // time of day and the incident date cannot.
            reportedDateFieldContainer.Name = "ReportDate";
            // The field is the only content of the data point.
            reportedDateDataPointContainer.AddContainer(new Field(reportedDateFieldContainer));

            // Creates the "Responsible Investigation" datapoint.
            var responsibleInvestigationDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point has a spaced Name, and its relationship gets the unspaced form below.
            responsibleInvestigationDataPointContainer.Name = "Responsible Investigation";
            // This is the longest label in several tables, for example "Personne responsable de
            // l'enquête du quasi-incident" in French.
            responsibleInvestigationDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ResponsibleInvestigation"]);
            // This is the last data point added to General Information, so it closes the section.
            generalInformationContainer.AddContainer(responsibleInvestigationDataPointContainer);
            // Same lookup as Reported By but without a preselection, so a person must be picked by
            // hand.
            var responsibleInvestigationRelationship = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings
                {
                    EntityName = "Person",
                    Minimum = new LiteralValueConfigurationExpression<int?>(1),
                    Maximum = new LiteralValueConfigurationExpression<int?>(1),
                    Lookup = new RelationshipLookup(
                        new IModelFieldPredicateExpression[]
                                {
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("Person", "Active"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<object>(true))
                                },
                        new[]
                                {
                                    new ModelFieldSortClause(
                                        new ModelFieldPath("Person", "Display Name"),
                                        new LiteralValueConfigurationExpression<bool>(true))
                                })
                });
            // The relationship is named "ResponsibleInvestigation", the data point Name without
            // its space. No rule in this form reads that name as a variable.
            responsibleInvestigationRelationship.Name = "ResponsibleInvestigation";
            // Minimum and Maximum of 1 require exactly one active person here, picked from a list
            // sorted by Display Name.
            responsibleInvestigationDataPointContainer.AddContainer(new Relationship(responsibleInvestigationRelationship));

            // Creates the "Involved" template.
            var involvedPageContainer = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings
                    {
                        EntityName = "Incident/Involved",
                        Minimum = new LiteralValueConfigurationExpression<int?>(0),
                        Maximum =
                            new ConditionalOperatorConfigurationExpression<int?>(
                                new ContainsAnyOperatorConfigurationExpression<string>(
                                    new VariableValueConfigurationExpression<IEnumerable<string>>(
                                        "IncidentType",
                                        "Code"),
                                    new CollectionConfigurationExpression<string>(
                                        new LiteralValueConfigurationExpression<string>("INJURY"),
                                        new LiteralValueConfigurationExpression<string>("ILLNESS"))),
                                new LiteralValueConfigurationExpression<int?>(1),
                                new LiteralValueConfigurationExpression<int?>(null))
                    });
            // Minimum 0 makes Involved entries optional. Maximum is 1 when any chosen incident
            // type code is "INJURY" or "ILLNESS", and null otherwise. For example, codes
            // {"INJURY"} give 1, while codes that include neither value give null. As on Incident
            // Type, a null Maximum sets no upper limit. The rule reads "IncidentType" with member
            // "Code", so that relationship Name must not change.
            involvedPageContainer.Name = "Involved";
            // Template_Involved supplies the template's Title, and Datapoint_Involved supplies the
            // Title of the data point inside it. Both keys are read, so both must be present in
            // every table.
            involvedPageContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Template_Involved"]);
            // Wrapping it in Relationship attaches it as a repeatable template rather than as a
            // plain section.
            firstReportContainer.AddContainer(new Relationship(involvedPageContainer));

            // Creates the "Involved" datapoint.
            var involvedDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The template, this data point and the relationship below all use the Name
            // "Involved".
            involvedDataPointContainer.Name = "Involved";
            // In Spanish this reads "La Persona Implicada", while the template above reads
            // "Persona Implicada".
            involvedDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Involved"]);
            // The data points below are added to the template, not to General Information, so each
            // belongs to one Involved entry.
            involvedPageContainer.AddContainer(involvedDataPointContainer);
            // Optional single Person. With null predicates and a null sort, no Active filter or
            // ordering is applied, unlike the other Person lookups.
            var involvedRelationship = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings
                {
                    EntityName = "Person",
                    Minimum = new LiteralValueConfigurationExpression<int?>(0),
                    Maximum = new LiteralValueConfigurationExpression<int?>(1),
                    Lookup = new RelationshipLookup(null, null)
                });
            // Copying the data point's Name makes the relationship "Involved" as well.
            involvedRelationship.Name = involvedDataPointContainer.Name;
            // This relationship allows zero or one person, so an Involved entry may be saved
            // without a linked person.
            involvedDataPointContainer.AddContainer(new Relationship(involvedRelationship));

            // Creates the "Involved Relationship" datapoint.
            var involvedRelationshipDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point name has a space, and the relationship below gets the unspaced name
            // "InvolvedRelationship".
            involvedRelationshipDataPointContainer.Name = "Involved Relationship";
            // In English this reads "Relationship of Person Involved", and in French "Lien avec
            // l'entreprise de la personne impliquée".
            involvedRelationshipDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_InvolvedRelationship"]);
            // This data point is added before the two data points whose visibility depends on it.
            involvedPageContainer.AddContainer(involvedRelationshipDataPointContainer);
            // Optional, with at most one choice. The list is limited to active
            // "personrelationship" items, sorted by Sequence and then Title.
            var involvedRelationshipRelationship = Container.Create(
                ContainerType.Relationship,
                new RelationshipSettings
                {
                    EntityName = "List Item",
                    Minimum = new LiteralValueConfigurationExpression<int?>(0),
                    Maximum = new LiteralValueConfigurationExpression<int?>(1),
                    Lookup = new RelationshipLookup(
                        new IModelFieldPredicateExpression[]
                                {
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("List Item", "List Type"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<object>("personrelationship")),
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("List Item", "Active"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<object>(true))
                                },
                        new[]
                                {
                                    new ModelFieldSortClause(
                                        new ModelFieldPath("List Item", "Sequence"),
                                        new LiteralValueConfigurationExpression<bool>(true)),
                                    new ModelFieldSortClause(
                                        new ModelFieldPath("List Item", "Title"),
                                        new LiteralValueConfigurationExpression<bool>(true))
                                },
                        new[]
                                {
                                    new ModelFieldPredicateExpression(
                                        new ModelFieldPath("List Item", "Code"),
                                        PredicateOperator.EqualTo,
                                        new LiteralValueConfigurationExpression<string>("EMPLOYEE"))
                                })
                });
            // This Name is the variable that the two visibility rules below test through its
            // "Code".
            involvedRelationshipRelationship.Name = "InvolvedRelationship";
            // Once attached, this relationship provides the "InvolvedRelationship" variable whose
            // Code the next two Visible rules compare.
            involvedRelationshipDataPointContainer.AddContainer(new Relationship(involvedRelationshipRelationship));

            // Creates the "Involved Contact Information" datapoint.
            var involvedContactInformationDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point name has spaces, while its field below is
            // "InvolvedContactInformation".
            involvedContactInformationDataPointContainer.Name = "Involved Contact Information";
            // Contact information keeps the same key in every table. Here is what it looks like in
            // German and Thai: "Kontaktdaten der Beteiligten Person" and
            // "ข้อมูลติดต่อของบุคคลที่เกี่ยวข้อง".
            involvedContactInformationDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_InvolvedContactInformation"]);
            // Visible only when the code of the selected "InvolvedRelationship" list item is one
            // of "PUBLIC", "CONTRACTOR" or "OTHER". With the default "EMPLOYEE" selection, or with
            // nothing selected, this data point stays hidden. The variable name must stay equal to
            // the relationship Name assigned below.
            involvedContactInformationDataPointContainer.Visible = new InOperatorConfigurationExpression<string>(
                new VariableValueConfigurationExpression<string>("InvolvedRelationship", "Code"),
                new CollectionConfigurationExpression<string>(
                    new LiteralValueConfigurationExpression<string>("PUBLIC"),
                    new LiteralValueConfigurationExpression<string>("CONTRACTOR"),
                    new LiteralValueConfigurationExpression<string>("OTHER")));
            // Contact information comes right after the relationship choice that controls it.
            involvedPageContainer.AddContainer(involvedContactInformationDataPointContainer);
            // No Length is set, so contact details are not capped at 255 characters like the other
            // text fields.
            var involvedContactInformationFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Text });
            // The field name matches the suffix of the label key
            // Datapoint_InvolvedContactInformation, not the spaced data point name.
            involvedContactInformationFieldContainer.Name = "InvolvedContactInformation";
            // The field is the only content of this data point, so when the data point is hidden,
            // its input is hidden too.
            involvedContactInformationDataPointContainer.AddContainer(new Field(involvedContactInformationFieldContainer));

            // Creates the "Involved Contracting Company" datapoint.
            var involvedContractingCompanyDataPointContainer = Container.Create(ContainerType.DataPoint);
            // The data point name has spaces, and the field below drops them.
            involvedContractingCompanyDataPointContainer.Name = "Involved Contracting Company";
            // The label reads "Contracting Company" in English and "Entreprise contractante" in
            // French.
            involvedContractingCompanyDataPointContainer.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_InvolvedContractingCompany"]);
            // Visible only for a "CONTRACTOR" relationship code, so it appears together with the
            // contact information data point in that one case and is hidden for "PUBLIC" and
            // "OTHER".
            involvedContractingCompanyDataPointContainer.Visible = new EqualsOperatorConfigurationExpression<string>(
                new VariableValueConfigurationExpression<string>("InvolvedRelationship", "Code"),
                new LiteralValueConfigurationExpression<string>("CONTRACTOR"));
            // This is the last child of the template, so it follows contact information within
            // each Involved entry.
            involvedPageContainer.AddContainer(involvedContractingCompanyDataPointContainer);
            // Capped at 255 characters.
            var involvedContractingCompanyFieldContainer = Container.Create(ContainerType.Field, new FieldSettings { FieldType = FieldType.Text, Length = 255 });
            // The field name is the data point name without spaces, the same pattern used for the
            // other template fields.
            involvedContractingCompanyFieldContainer.Name = "InvolvedContractingCompany";
            // This is the constructor's final step. A new template data point placed between the
            // existing AddContainer calls on the template would take that position in display
            // order.
            involvedContractingCompanyDataPointContainer.AddContainer(new Field(involvedContractingCompanyFieldContainer));
        }

        /// <summary>
        /// Returns the table for the code, or the English table when the code has no match. The
        /// lookup ignores case through the comparer set on Resources. It never returns null, but a
        /// null code throws before any fallback is reached.
        /// </summary>
        private static IDictionary<string, string> GetResources(string languageCode)
        {
            // Left unassigned because TryGetValue always writes it through out. On a miss it
            // receives null, and that null is never returned.
            IDictionary<string, string> resources;

            // TryGetValue avoids a second lookup and an exception on a miss. Only a failed lookup
            // leads to the English fallback.
            if (!Resources.TryGetValue(languageCode, out resources))
            {
                // Reached when the code has no table. For example, "xx" or "en-US" get English
                // here, while "DE" still matches the German table through the case-insensitive
                // comparer.
                return DefaultResources;
            }

            // Returns the table stored in Resources itself. For "en" this is the same
            // DefaultResources object that the parameterless constructor passes.
            return resources;
        }
    }
}
