/*
 * Builds a fixed, localizable definition of a hazard-report form as a tree of containers. A public
 * constructor picks a label dictionary by language code and hands it to the private constructor,
 * which creates one form container. That container holds one page of sections, each wrapping a
 * single field or a lookup relationship, plus a corrective-action relationship at form level with
 * its own sections. Only the Title expressions come from the chosen dictionary; every Name, entity
 * name and field name stays fixed English whatever language is picked. The static label table is
 * shared by all instances and read-only in use: constructors only read from it.
 */
using System.Collections.Generic;
using PrineVan.Core.Configuration;
using PrineVan.Core.Configuration.Expressions;
using PrineVan.Mobile.Hub.Configuration.Models;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Expressions;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Forms.Default
{
	/// <summary>
	/// Each instance is a complete form tree built entirely in its constructor; there is no later
	/// setup step, so a caller can use the object as soon as it is constructed.
	/// </summary>
	internal class HazardIdFirstReportForm : DefaultFormBase
	{
		/// <summary>
		/// Resolves the label set for a language by exact key match under the table's
		/// case-insensitive comparer: "FR" finds the "fr" entry, but "fr-CA" matches nothing and
		/// returns the English set. A null code is not treated as unknown, because
		/// Dictionary.TryGetValue throws ArgumentNullException on a null key.
		/// </summary>
		private static IDictionary<string, string> GetResources(string languageCode)
		{
			IDictionary<string, string> result;
			if(!HazardIdFirstReportForm.Resources.TryGetValue(languageCode, out result))
				return HazardIdFirstReportForm.DefaultResources;

			return result;
		}

		/// <summary>
		/// Holds the same dictionary instance as the "en" entry of Resources, because the Resources
		/// initializer assigns it inline. It has no initializer of its own; static field
		/// initializers run in textual order, so one added here would run first and then be
		/// overwritten when Resources is built.
		/// </summary>
		internal static IDictionary<string, string> DefaultResources;

		/// <summary>
		/// Maps a two-letter language code to a label dictionary; the outer comparer is
		/// CurrentCultureIgnoreCase, so lookups depend on the thread culture at call time. Each of
		/// the 13 entries holds the same 16 keys, and the constructor reads every one of them
		/// through the indexer. A label set that lacks a key makes construction throw
		/// KeyNotFoundException. Inner dictionaries use the default comparer, so their keys are
		/// case-sensitive.
		/// </summary>
		private static IDictionary<string, IDictionary<string, string>> Resources =
			new Dictionary<string, IDictionary<string, string>>(System.StringComparer.CurrentCultureIgnoreCase)
			{
				{
					"en",
					(
						DefaultResources = new Dictionary<string, string>
						{
							{"Form_Title", "Hazard" },
							{"Datapoint_Title", "Title" },
							{"Datapoint_Description", "Description" },
							{"Datapoint_IncidentType", "Incident Type" },
							{"Datapoint_Location", "Location of Hazard" },
							{"Datapoint_OnPremises", "Occurred on Company Premises" },
							{"Datapoint_SpecificLocation", "Specific Location of Occurrence" },
							{"Datapoint_IncidentDate", "Date of Occurrence" },
							{"Datapoint_ReportedBy", "Reported By" },
							{"Datapoint_ReportDate", "Date Reported" },
							{"Datapoint_ResponsibleReview", "Responsible for Hazard ID Review" },
							{"Template_Action", "Corrective Action" },
							{"Datapoint_ActionTask", "Action Title" },
							{"Datapoint_ActionDescription", "Description" },
							{"Datapoint_ActionPersonResponsible", "Person Responsible" },
							{"Datapoint_ActionDueDate", "Due Date" }
						}
					)
				},
				{
					"fr",
					new Dictionary<string, string>
					{
						{"Form_Title", "Identification du danger" },
						{"Datapoint_Title", "Titre" },
						{"Datapoint_Description", "Description" },
						{"Datapoint_IncidentType", "Type d'incident" },
						{"Datapoint_Location", "Emplacement de Identification du danger" },
						{"Datapoint_OnPremises", "Survenu sur les lieux de la société" },
						{"Datapoint_SpecificLocation", "Emplacement spécifique de l'événement" },
						{"Datapoint_IncidentDate", "Date de l'incident" },
						{"Datapoint_ReportedBy", "Déclaré par" },
						{"Datapoint_ReportDate", "Date de la déclaration" },
						{"Datapoint_ResponsibleReview", "Responsable de l'évaluation d'identification des dangers" },
						{"Template_Action", "Mesure Corrective" },
						{"Datapoint_ActionTask", "Titre de la mesure à prendre" },
						{"Datapoint_ActionDescription", "Description" },
						{"Datapoint_ActionPersonResponsible", "Personne responsable" },
						{"Datapoint_ActionDueDate", "Date d'échéance" }
					}
				},
				{
					"es",
					new Dictionary<string, string>
					{
						{"Form_Title", "Identificación de Riesgo" },
						{"Datapoint_Title", "Título" },
						{"Datapoint_Description", "Descripcion" },
						{"Datapoint_IncidentType", "Tipo de Incidente" },
						{"Datapoint_Location", "Lugar de Identificación de Riesgo" },
						{"Datapoint_OnPremises", "Ocurrió en Dependencias de la Compañía" },
						{"Datapoint_SpecificLocation", "Lugar Específico de la Ocurrencia" },
						{"Datapoint_IncidentDate", "Fecha de la Ocurrencia" },
						{"Datapoint_ReportedBy", "Informado Por" },
						{"Datapoint_ReportDate", "Fecha Reportada" },
						{"Datapoint_ResponsibleReview", "Responsable de la revisión de identificación de peligros" },
						{"Template_Action", "Acción Correctiva" },
						{"Datapoint_ActionTask", "Título de Acción" },
						{"Datapoint_ActionDescription", "Descripcion" },
						{"Datapoint_ActionPersonResponsible", "Persona Responsable" },
						{"Datapoint_ActionDueDate", "Fecha de Entrega" }
					}
				},
				{
					"de",
					new Dictionary<string, string>
					{
						{"Form_Title", "Gefahrenermittlung" },
						{"Datapoint_Title", "Titel" },
						{"Datapoint_Description", "Beschreibung" },
						{"Datapoint_IncidentType", "Vorfalltyp" },
						{"Datapoint_Location", "Standort für Gefahrenermittlung" },
						{"Datapoint_OnPremises", "Auf Firmengelände eingetreten?" },
						{"Datapoint_SpecificLocation", "Spezifischer Standort des Vorfalls" },
						{"Datapoint_IncidentDate", "Datum" },
						{"Datapoint_ReportedBy", "Berichtet Durch" },
						{"Datapoint_ReportDate", "Berichtszeitpunkt" },
						{"Datapoint_ResponsibleReview", "Verantwortlicher für Gefahrenermittlungsuntersuchung" },
						{"Template_Action", "Korrekturmaßnahmen" },
						{"Datapoint_ActionTask", "Aufgabe" },
						{"Datapoint_ActionDescription", "Beschreibung" },
						{"Datapoint_ActionPersonResponsible", "Verantwortliche Person" },
						{"Datapoint_ActionDueDate", "Fälligkeitsdatum" }
					}
				},
				{
					"id",
					new Dictionary<string, string>
					{
						{"Form_Title", "Identifikasi Bahaya" },
						{"Datapoint_Title", "Judul" },
						{"Datapoint_Description", "Deskripsi" },
						{"Datapoint_IncidentType", "Jenis Kejadian" },
						{"Datapoint_Location", "Lokasi Identifikasi Bahaya" },
						{"Datapoint_OnPremises", "Terjadi pada Ruang lingkung Perusahaan?" },
						{"Datapoint_SpecificLocation", "Lokasi Spesifik Kejadian" },
						{"Datapoint_IncidentDate", "Tanggal" },
						{"Datapoint_ReportedBy", "Dilaporkan Oleh" },
						{"Datapoint_ReportDate", "Tanggal yang Dilaporkan" },
						{"Datapoint_ResponsibleReview", "Bertanggung-jawab untuk Penyelidikan Identifikasi Bahaya" },
						{"Template_Action", "Tindakan-tindakan Korektif" },
						{"Datapoint_ActionTask", "Tugas" },
						{"Datapoint_ActionDescription", "Deskripsi" },
						{"Datapoint_ActionPersonResponsible", "Orang yang Bertanggung-jawab" },
						{"Datapoint_ActionDueDate", "Tanggal jatuh tempo" }
					}
				},
				{
					"it",
					new Dictionary<string, string>
					{
						{"Form_Title", "Identificazione del Rischio" },
						{"Datapoint_Title", "Titolo" },
						{"Datapoint_Description", "Descrizione" },
						{"Datapoint_IncidentType", "Tipo di Incidente" },
						{"Datapoint_Location", "Sede di Identificazione del Rischio" },
						{"Datapoint_OnPremises", "Si è verificato nelle strutture aziendali?" },
						{"Datapoint_SpecificLocation", "Sede specifica dell'evento" },
						{"Datapoint_IncidentDate", "Data" },
						{"Datapoint_ReportedBy", "Segnalato da" },
						{"Datapoint_ReportDate", "Data segnalata" },
						{"Datapoint_ResponsibleReview", "Responsabile per la revisione dell'identificazione del pericolo" },
						{"Template_Action", "Azioni Correttive" },
						{"Datapoint_ActionTask", "Titolo azione" },
						{"Datapoint_ActionDescription", "Descrizione" },
						{"Datapoint_ActionPersonResponsible", "Persona responsabile" },
						{"Datapoint_ActionDueDate", "Termine" }
					}
				},
				{
					"ja",
					new Dictionary<string, string>
					{
						{"Form_Title", "危険予知" },
						{"Datapoint_Title", "タイトル" },
						{"Datapoint_Description", "説明" },
						{"Datapoint_IncidentType", "インシデントタイプ" },
						{"Datapoint_Location", "危険予知の場所" },
						{"Datapoint_OnPremises", "会社敷地内で発生しましたか？" },
						{"Datapoint_SpecificLocation", "特定の発生場所" },
						{"Datapoint_IncidentDate", "日付" },
						{"Datapoint_ReportedBy", "報告者" },
						{"Datapoint_ReportDate", "報告日" },
						{"Datapoint_ResponsibleReview", "有害識別情報の審査責任者" },
						{"Template_Action", "是正措置" },
						{"Datapoint_ActionTask", "アクション題名" },
						{"Datapoint_ActionDescription", "説明" },
						{"Datapoint_ActionPersonResponsible", "責任者" },
						{"Datapoint_ActionDueDate", "期日" }
					}
				},
				{
					"ko",
					new Dictionary<string, string>
					{
						{"Form_Title", "유해물질 식별" },
						{"Datapoint_Title", "제목" },
						{"Datapoint_Description", "상세설명" },
						{"Datapoint_IncidentType", "사고 유형" },
						{"Datapoint_Location", "유해물질 식별의 위치" },
						{"Datapoint_OnPremises", "회사와 관련해서 발생한?" },
						{"Datapoint_SpecificLocation", "발생 특정 위치" },
						{"Datapoint_IncidentDate", "날짜" },
						{"Datapoint_ReportedBy", "보고자" },
						{"Datapoint_ReportDate", "보고된 날짜." },
						{"Datapoint_ResponsibleReview", "유해 식별 조사의 책임이 있는" },
						{"Template_Action", "교정 활동" },
						{"Datapoint_ActionTask", "업무" },
						{"Datapoint_ActionDescription", "상세설명" },
						{"Datapoint_ActionPersonResponsible", "책임자" },
						{"Datapoint_ActionDueDate", "기일" }
					}
				},
				{
					"pl",
					new Dictionary<string, string>
					{
						{"Form_Title", "Identyfikacja zagrożenia" },
						{"Datapoint_Title", "Tytuł" },
						{"Datapoint_Description", "Opis" },
						{"Datapoint_IncidentType", "Rodzaj wypadku" },
						{"Datapoint_Location", "Miejsce Identyfikacja zagrożenia" },
						{"Datapoint_OnPremises", "Wystąpił na terenie firmy?" },
						{"Datapoint_SpecificLocation", "Konkretne miejsce wydarzenia" },
						{"Datapoint_IncidentDate", "Data" },
						{"Datapoint_ReportedBy", "Zgłoszony przez" },
						{"Datapoint_ReportDate", "Data zgłoszenia" },
						{"Datapoint_ResponsibleReview", "Odpowiedzialny za badanie identyfikacji zagrożenia" },
						{"Template_Action", "Działania korekcyjne" },
						{"Datapoint_ActionTask", "Zadanie" },
						{"Datapoint_ActionDescription", "Opis" },
						{"Datapoint_ActionPersonResponsible", "Osoba odpowiedzialna" },
						{"Datapoint_ActionDueDate", "Termin" }
					}
				},
				{
					"pt",
					new Dictionary<string, string>
					{
						{"Form_Title", "Identificação de Risco" },
						{"Datapoint_Title", "Título" },
						{"Datapoint_Description", "Descrição" },
						{"Datapoint_IncidentType", "Tipo de Incidente" },
						{"Datapoint_Location", "Local do Identificação de Risco" },
						{"Datapoint_OnPremises", "Ocorreu em Locais da Empresa?" },
						{"Datapoint_SpecificLocation", "Local Específico da Ocorrência" },
						{"Datapoint_IncidentDate", "Data" },
						{"Datapoint_ReportedBy", "Relatado Por" },
						{"Datapoint_ReportDate", "Data da Comunicação" },
						{"Datapoint_ResponsibleReview", "Responsável pela Investigação da Identificação de Risco" },
						{"Template_Action", "Medidas Corretivas" },
						{"Datapoint_ActionTask", "Tarefa" },
						{"Datapoint_ActionDescription", "Descrição" },
						{"Datapoint_ActionPersonResponsible", "Pessoa Responsável" },
						{"Datapoint_ActionDueDate", "Data de Vencimento" }
					}
				},
				{
					"th",
					new Dictionary<string, string>
					{
						{"Form_Title", "ลักษณะของอันตราย" },
						{"Datapoint_Title", "ชื่อเรื่อง" },
						{"Datapoint_Description", "คำอธิบาย" },
						{"Datapoint_IncidentType", "ประเภทอุบัติการณ์" },
						{"Datapoint_Location", "ที่ตั้งของ ลักษณะของอันตราย" },
						{"Datapoint_OnPremises", "เกิดขึ้นในอาคารสถานที่ของบริษัทหรือไม่?" },
						{"Datapoint_SpecificLocation", "ที่ตั้งเฉพาะของการเหตุการณ์ที่เกิดขึ้น" },
						{"Datapoint_IncidentDate", "วันที่" },
						{"Datapoint_ReportedBy", "รายงานโดย" },
						{"Datapoint_ReportDate", "วันที่รายงาน" },
						{"Datapoint_ResponsibleReview", "รับผิดชอบสำหรับการสืบสวนการระุบุถึงอันตราย" },
						{"Template_Action", "การดำเนินการแก้ไข" },
						{"Datapoint_ActionTask", "งาน" },
						{"Datapoint_ActionDescription", "คำอธิบาย" },
						{"Datapoint_ActionPersonResponsible", "บุคคลที่รับผิดชอบ" },
						{"Datapoint_ActionDueDate", "วันที่ครบกำหนด" }
					}
				},
				{
					"tr",
					new Dictionary<string, string>
					{
						{"Form_Title", "Tehlike Tanımlama" },
						{"Datapoint_Title", "Başlık" },
						{"Datapoint_Description", "Tanım" },
						{"Datapoint_IncidentType", "Olay Türü" },
						{"Datapoint_Location", "Tehlike Tanımlama Lokasyonu" },
						{"Datapoint_OnPremises", "Şirket bina ve eklentilerinde mi meydana geldi?" },
						{"Datapoint_SpecificLocation", "Hadisenin Kesin Lokasyonu" },
						{"Datapoint_IncidentDate", "Tarih" },
						{"Datapoint_ReportedBy", "Rapor eden" },
						{"Datapoint_ReportDate", "Raporlama Tarihi" },
						{"Datapoint_ResponsibleReview", "Tehlike Teşhisi Araştırma Sorumlusu" },
						{"Template_Action", "Düzeltici Eylemler" },
						{"Datapoint_ActionTask", "Görev" },
						{"Datapoint_ActionDescription", "Tanım" },
						{"Datapoint_ActionPersonResponsible", "Sorumlu Kişi" },
						{"Datapoint_ActionDueDate", "Bitiş Tarihi" }
					}
				},
				{
					"zh",
					new Dictionary<string, string>
					{
						{"Form_Title", "危害鉴定" },
						{"Datapoint_Title", "标题" },
						{"Datapoint_Description", "说明" },
						{"Datapoint_IncidentType", "事故类型" },
						{"Datapoint_Location", "危害鉴定的位置" },
						{"Datapoint_OnPremises", "发生在公司经营场所？" },
						{"Datapoint_SpecificLocation", "具体事件位置" },
						{"Datapoint_IncidentDate", "日期" },
						{"Datapoint_ReportedBy", "报告人" },
						{"Datapoint_ReportDate", "报告的日期" },
						{"Datapoint_ResponsibleReview", "负责危害鉴定调查" },
						{"Template_Action", "纠正措施" },
						{"Datapoint_ActionTask", "任务" },
						{"Datapoint_ActionDescription", "说明" },
						{"Datapoint_ActionPersonResponsible", "负责人" },
						{"Datapoint_ActionDueDate", "截止日期" }
					}
				}
			};

		/// <summary>
		/// Uses the English labels directly, skipping the language lookup.
		/// </summary>
		public HazardIdFirstReportForm()
			: this(DefaultResources)
		{
		}

		/// <summary>
		/// Any language code with no entry in Resources falls back to English through GetResources
		/// rather than failing.
		/// </summary>
		public HazardIdFirstReportForm(string languageCode)
			: this(GetResources(languageCode))
		{
		}

		/// <summary>
		/// Assembles the tree top-down: form, then page, then one section at a time. Each section
		/// gets an English Name and a localized Title, is attached to its parent, and then receives
		/// exactly one Field or Relationship. The variables section, spinner and dateSpinner are
		/// reassigned for each new section once the previous one has been attached.
		/// </summary>
		private HazardIdFirstReportForm(IDictionary<string, string> resources)
		{
			// Name is a fixed English string; the interpolated string has no placeholders, so it
			// is just a literal. Only Title varies by language.
			Name = $"Report Hazard";
			Title = new LiteralValueConfigurationExpression<string>(resources["Form_Title"]);
			// Names the entity this form itself edits. Each relationship below names its own
			// target entity in its RelationshipSettings instead.
			Settings.EntityName = "Hazard Identification";
			// The form container is the single root. It receives the General Information page and,
			// at the end, the corrective-action relationship as a sibling of that page.
			var formContainer = Container.Create(ContainerType.Form);
			formContainer.Name = "First Report";

			Containers.Add(formContainer);

			// Every section from Title through Responsible Review, and the image relationship,
			// hang under this page.
			var pageContainer = Container.Create(ContainerType.Page);
			pageContainer.Name = "General Information";
			formContainer.AddContainer(pageContainer);

			// Each section's title is a literal expression built from the chosen dictionary, so it
			// is fixed at construction and does not change if the language changes later.
			var section = Container.Create(ContainerType.Section);
			section.Name = "Title";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Title"]);
			pageContainer.AddContainer(section);
			// Single-line text field limited to 255 characters, the same limit used for the other
			// short text fields.
			var spinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.String,
					Length = 255
				}
			);
			// This field takes the section's name, "Title", while most later fields get a separate
			// name without spaces.
			spinner.Name = section.Name;
			section.AddContainer(new Field(spinner));
			section = Container.Create(ContainerType.Section);
			section.Name = "Description";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Description"]);
			pageContainer.AddContainer(section);
			// No Length is set here, unlike the Title field, so this field has no explicit
			// 255-character cap.
			spinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.String
				}
			);
			spinner.Name = section.Name;
			section.AddContainer(new Field(spinner));
			// image
			var imageRelationship = Container.Create(
				ContainerType.Screen,
				new RelationshipSettings
				{
					EntityName = "Image",
					View = new RelationshipView()
				}
			);
			// The image relationship goes straight onto the page with no enclosing section and no
			// localized title, unlike the other relationships.
			imageRelationship.Name = "Image";
			pageContainer.AddContainer(new Relationship(imageRelationship));
			var imageDataField = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.String,
					Length = 255
				}
			);
			imageDataField.Name = "ImageData";
			imageRelationship.AddContainer(new Field(imageDataField));
			imageDataField = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.Base64String
				}
			);
			imageDataField.Name = "ImageData";
			imageRelationship.AddContainer(new Field(imageDataField));

			section = Container.Create(ContainerType.Section);
			section.Name = "Incident Type";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_IncidentType"]);
			pageContainer.AddContainer(section);

			// Lookup for incident types. It filters List Item rows to List Type "incidenttype"
			// with Active true, and orders them by Sequence and then by Title for rows whose
			// Sequence ties. Minimum is 1, while Maximum is a null int? instead of the 1 used by
			// the Location and Person lookups.
			var incidentTypeRelationship = Container.Create(
				ContainerType.Screen,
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
								PredicateOperator.Equal,
								new LiteralValueConfigurationExpression<object>("incidenttype")
							),
							new ModelFieldPredicateExpression(
								new ModelFieldPath("List Item", "Active"),
								PredicateOperator.Equal,
								new LiteralValueConfigurationExpression<object>(true)
							)
						},
						new IModelFieldSortClause[]
						{
							new ModelFieldSortClause(
								new ModelFieldPath("List Item", "Sequence"),
								new LiteralValueConfigurationExpression<bool>(true)
							),
							new ModelFieldSortClause(
								new ModelFieldPath("List Item", "Title"),
								new LiteralValueConfigurationExpression<bool>(true)
							)
						}
					)
				}
			);
			// The relationship name is "IncidentType" without a space, while its section is named
			// "Incident Type".
			incidentTypeRelationship.Name = "IncidentType";
			section.AddContainer(new Relationship(incidentTypeRelationship));

			section = Container.Create(ContainerType.Section);
			section.Name = "Location";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_Location"]);
			pageContainer.AddContainer(section);

			// Location lookup with Minimum and Maximum both 1. It offers only Active locations,
			// sorted by Title.
			var locationRelationship = Container.Create(
				ContainerType.Screen,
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
								PredicateOperator.Equal,
								new LiteralValueConfigurationExpression<object>(true)
							)
						},
						new IModelFieldSortClause[]
						{
							new ModelFieldSortClause
							(
								new ModelFieldPath("Location", "Title"),
								new LiteralValueConfigurationExpression<bool>(true)
							)
						}
					)
				}
			);
			// Reuses the section name "Location" as the relationship name.
			locationRelationship.Name = section.Name;
			section.AddContainer(new Relationship(locationRelationship));

			section = Container.Create(ContainerType.Section);
			section.Name = "On Premises";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_OnPremises"]);
			pageContainer.AddContainer(section);
			// Boolean field that defaults to true, so a new report starts as on-premises.
			var toggle = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.Boolean,
					DefaultValue = new LiteralValueConfigurationExpression<bool>(true)
				}
			);
			// The name "OnPremises" is read by string in the next section's Visible expression;
			// renaming this field without changing that expression would disconnect the two.
			toggle.Name = "OnPremises";
			section.AddContainer(new Field(toggle));

			section = Container.Create(ContainerType.Section);
			section.Name = "Off Premises Location";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_SpecificLocation"]);
			// Visible evaluates NOT OnPremises. With the default of true the section starts
			// hidden; clearing the toggle makes the expression true and shows the free-text
			// location field.
			section.Visible =
				new NotOperatorConfigurationExpression(
					new VariableValueConfigurationExpression<bool>("OnPremises")
				);
			pageContainer.AddContainer(section);
			spinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.String,
					Length = 255
				}
			);
			// Free-text location used when the occurrence is off premises, limited to 255
			// characters.
			spinner.Name = "OffPremisesLocation";
			section.AddContainer(new Field(spinner));

			section = Container.Create(ContainerType.Section);
			section.Name = "Incident Date";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_IncidentDate"]);
			pageContainer.AddContainer(section);
			// Occurrence date uses FieldType.DateTime and has no default, while the report date
			// below uses FieldType.Date and defaults to today.
			var dateSpinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.DateTime
				}
			);
			dateSpinner.Name = "IncidentDate";
			section.AddContainer(new Field(dateSpinner));

			section = Container.Create(ContainerType.Section);
			section.Name = "Reported By";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ReportedBy"]);
			pageContainer.AddContainer(section);
			// Reporter lookup: exactly one Active Person, sorted by Display Name. Only this
			// relationship passes a third argument to RelationshipLookup, a predicate list
			// matching Person Id to the "IDENTITY" variable. The Responsible Review and
			// action-owner lookups are built without it.
			var reportedByRelationship = Container.Create(
				ContainerType.Screen,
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
								PredicateOperator.Equal,
								new LiteralValueConfigurationExpression<object>(true)
							)
						},
						new IModelFieldSortClause[]
						{
							new ModelFieldSortClause
							(
								new ModelFieldPath("Person", "Display Name"),
								new LiteralValueConfigurationExpression<bool>(true)
							)
						},
						new IModelFieldPredicateExpression[]
						{
							new ModelFieldPredicateExpression(
								new ModelFieldPath("Person", "Id"),
								PredicateOperator.Equal,
								new VariableValueConfigurationExpression<object>("IDENTITY")
							)
						}
					)
				}
			);
			// Field name "ReportedBy" differs from the section name "Reported By".
			reportedByRelationship.Name = "ReportedBy";
			section.AddContainer(new Relationship(reportedByRelationship));

			section = Container.Create(ContainerType.Section);
			section.Name = "Reported Date";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ReportDate"]);
			pageContainer.AddContainer(section);
			// Date-only field whose default comes from the "TODAY" variable, evaluated as a
			// DateTime expression.
			dateSpinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.Date,
					DefaultValue = new VariableValueConfigurationExpression<System.DateTime>("TODAY")
				}
			);
			dateSpinner.Name = "ReportDate";
			section.AddContainer(new Field(dateSpinner));

			section = Container.Create(ContainerType.Section);
			section.Name = "Responsible Review";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ResponsibleReview"]);
			pageContainer.AddContainer(section);
			// Same Person lookup as the reporter, with exactly one Active person sorted by Display
			// Name, but with no Id predicate list.
			var responsibleReviewRelationship = Container.Create(
				ContainerType.Screen,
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
								PredicateOperator.Equal,
								new LiteralValueConfigurationExpression<object>(true)
							)
						},
						new IModelFieldSortClause[]
						{
							new ModelFieldSortClause
							(
								new ModelFieldPath("Person", "Display Name"),
								new LiteralValueConfigurationExpression<bool>(true)
							)
						}
					)
				}
			);
			responsibleReviewRelationship.Name = "ResponsibleReview";
			section.AddContainer(new Relationship(responsibleReviewRelationship));

			// Corrective Action
			var actionRelationship = Container.Create(
				ContainerType.Screen,
				new RelationshipSettings
				{
					EntityName = "Incident/Corrective Action"
				}
			);
			// The corrective-action relationship sets only its EntityName: no Minimum, Maximum or
			// Lookup. Its Title comes from the "Template_Action" label rather than a "Datapoint_"
			// key.
			actionRelationship.Name = "Corrective Action";
			actionRelationship.Title = new LiteralValueConfigurationExpression<string>(resources["Template_Action"]);
			// Attached to the form container, not the page, so it sits beside General Information.
			// The sections added after this line belong to it and describe the
			// "Incident/Corrective Action" entity.
			formContainer.AddContainer(new Relationship(actionRelationship));

			// From here on, sections are added to the action relationship instead of
			// pageContainer.
			section = Container.Create(ContainerType.Section);
			section.Name = "Action Task";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ActionTask"]);
			actionRelationship.AddContainer(section);
			// Action title text field, limited to 255 characters like the other short text fields.
			spinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.String,
					Length = 255
				}
			);
			spinner.Name = "ActionTask";
			section.AddContainer(new Field(spinner));
			section = Container.Create(ContainerType.Section);
			section.Name = "Action Description";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ActionDescription"]);
			actionRelationship.AddContainer(section);
			// Action description has no Length, matching the hazard description field.
			spinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.String
				}
			);
			spinner.Name = "ActionDescription";
			section.AddContainer(new Field(spinner));

			section = Container.Create(ContainerType.Section);
			section.Name = "Action Person Responsible";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ActionPersonResponsible"]);
			actionRelationship.AddContainer(section);
			// Owner of the action: exactly one Active Person, sorted by Display Name, built with
			// the same lookup shape as Responsible Review.
			var persRespRelationship = Container.Create(
				ContainerType.Screen,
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
								PredicateOperator.Equal,
								new LiteralValueConfigurationExpression<object>(true)
							)
						},
						new IModelFieldSortClause[]
						{
							new ModelFieldSortClause
							(
								new ModelFieldPath("Person", "Display Name"),
								new LiteralValueConfigurationExpression<bool>(true)
							)
						}
					)
				}
			);
			persRespRelationship.Name = "ActionPersonResponsible";
			section.AddContainer(new Relationship(persRespRelationship));

			section = Container.Create(ContainerType.Section);
			section.Name = "Action Due Date";
			section.Title = new LiteralValueConfigurationExpression<string>(resources["Datapoint_ActionDueDate"]);
			actionRelationship.AddContainer(section);
			// Due date is date-only and, unlike the report date, has no default value.
			dateSpinner = Container.Create(
				ContainerType.Spinner,
				new FieldSettings
				{
					FieldType = FieldType.Date
				}
			);
			dateSpinner.Name = "ActionDueDate";
			section.AddContainer(new Field(dateSpinner));
		}
	}
}
