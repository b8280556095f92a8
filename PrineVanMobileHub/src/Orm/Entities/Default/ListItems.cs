/*
 * Supplies built-in ListItemEntity rows in English, French and Spanish and returns the set that
 * matches a language code. The static constructor calls each language's getter once and stores the
 * resulting arrays in a case-insensitive dictionary. GetData then looks the code up and falls back
 * to English when nothing matches. All three arrays hold the same 42 rows by ListItemId,
 * ListTypeCode, Code and ListOrder. They differ only in the translated Item and Description text
 * and in the sequence of the unittype rows.
 */
using System;
using System.Collections.Generic;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.Orm.Entities.Default
{
    /// <summary>
    /// Apart from the dictionary it holds no state, and callers reach the rows only through
    /// GetData, because the three language properties carry no access modifier and are therefore
    /// private.
    /// </summary>
    public static class ListItems
    {
        /// <summary>
        /// Set exactly once, by the static constructor, and only read afterwards. Keys are language
        /// codes and values are the arrays built by the language getters. It is assigned only after
        /// all three entries are added, so GetData cannot observe a partly filled dictionary.
        /// </summary>
        static IDictionary<String, IEnumerable<ListItemEntity>> Data;
        /// <summary>
        /// Runs once, before GetData is first used, because the runtime runs a static constructor
        /// before any static member of the class is accessed. Each language getter is called a
        /// single time here, so the dictionary holds one array per language for the life of the
        /// process.
        /// </summary>
        static ListItems()
        {
            // The local shares the static field's name, so inside this constructor the unqualified
            // name Data means the local, and the final assignment has to write ListItems.Data.
            // With StringComparer.CurrentCultureIgnoreCase, a lookup with "EN" or "Fr" finds the
            // same entry as "en" or "fr". A regional code such as "en-US" matches no key at all.
            var Data = new Dictionary<string, IEnumerable<ListItemEntity>>(StringComparer.CurrentCultureIgnoreCase);
            // Dictionary.Add throws ArgumentException on a duplicate key, and this comparer treats
            // keys that differ only in case as equal. Adding "EN" next to "en" would therefore
            // fail the static constructor, and every later use of ListItems would then throw
            // TypeInitializationException.
            Data.Add("en", EnglishData);
            Data.Add("fr", FrenchData);
            Data.Add("es", SpanishData);
            // Without the ListItems qualifier this line would assign the local to itself and leave
            // the static field null. GetData would then throw NullReferenceException on every
            // call.
            ListItems.Data = Data;
        }

        /// <summary>
        /// Returns the rows for a language code: the cached array when the dictionary has the code,
        /// otherwise a freshly built English array. Traced through: "es" returns the Spanish array
        /// stored at startup, and "ES" returns that same array because of the case-insensitive
        /// comparer. "de" or "en-GB" find no key, so EnglishData runs and a new English array comes
        /// back. A null code makes TryGetValue throw ArgumentNullException instead of falling back.
        /// </summary>
        internal static IEnumerable<ListItemEntity> GetData(String languageCode)
        {
            // Receives the cached array when the lookup succeeds; on the fallback branch its value
            // is never read.
            IEnumerable<ListItemEntity> data;
            // The negated TryGetValue picks the branch. False means the key is absent, so the
            // English getter runs again and builds a new array that is not the one cached under
            // "en". True returns the cached array through the out variable. Callers asking for
            // "en" and callers that fall back therefore get different array instances with the
            // same values.
            return !Data.TryGetValue(languageCode, out data) ? EnglishData : data;
        }

        /// <summary>
        /// Builds the English rows, which serve both as the "en" entry and as the fallback in
        /// GetData. A row added here reaches every unmatched language code, but it reaches French
        /// and Spanish callers only if it is also added to those getters.
        /// </summary>
        static IEnumerable<ListItemEntity> EnglishData
        {
            // Each call allocates a new array and new entities. Nothing is cached inside the
            // getter; only the dictionary filled by the static constructor keeps an array.
            get
            {
                // 42 rows in six list types: 12 incidenttype, 4 personrelationship, 4 probability,
                // 4 severity, 3 taskpriority and 15 unittype. ListItemId and ListOrder are
                // independent. The incident types run ListOrder 1 to 12 in array order while their
                // ids run out of sequence: QUALITY is id 469 at ListOrder 9, and MVA is id 471 at
                // ListOrder 6. Code alone is not unique, since PUBLIC appears under both
                // incidenttype and personrelationship, so telling rows apart by Code needs
                // ListTypeCode as well.
                return new[]
                {
                    new ListItemEntity { ListItemId = 470, ListTypeCode = "incidenttype", Code = "INJURY", Item = "Injury", Description = "Physical damage to the body", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 473, ListTypeCode = "incidenttype", Code = "ILLNESS", Item = "Occupational Illness", Description = "An abnormal condition or disorder caused by environmental factors", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 474, ListTypeCode = "incidenttype", Code = "ENVIRONMENTAL", Item = "Environmental Release", Description = "A spill or release of a substance", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 475, ListTypeCode = "incidenttype", Code = "FIRE", Item = "Fire", Description = "A destructive or uncontrolled burning of any material", Active = true, ListOrder = 4 },
                    new ListItemEntity { ListItemId = 476, ListTypeCode = "incidenttype", Code = "EXPLOSION", Item = "Explosion", Description = "A sudden or violent release of mechanical or chemical energy", Active = true, ListOrder = 5 },
                    new ListItemEntity { ListItemId = 471, ListTypeCode = "incidenttype", Code = "MVA", Item = "Motor Vehicle Accident", Description = "A motor vehicle accident that involves a company vehicle or occurs on company premises", Active = true, ListOrder = 6 },
                    new ListItemEntity { ListItemId = 472, ListTypeCode = "incidenttype", Code = "PROPERTY", Item = "Property Damage", Description = "Damage to company property", Active = true, ListOrder = 7 },
                    new ListItemEntity { ListItemId = 477, ListTypeCode = "incidenttype", Code = "EQUIPMENT", Item = "Equipment Failure", Description = "A failure of equipment", Active = true, ListOrder = 8 },
                    new ListItemEntity { ListItemId = 469, ListTypeCode = "incidenttype", Code = "QUALITY", Item = "Quality", Description = "Customer concerns and issues", Active = true, ListOrder = 9 },
                    new ListItemEntity { ListItemId = 478, ListTypeCode = "incidenttype", Code = "SECURITY", Item = "Security", Description = "A breech in access", Active = true, ListOrder = 10 },
                    new ListItemEntity { ListItemId = 479, ListTypeCode = "incidenttype", Code = "CITATION", Item = "Regulatory", Description = "A notification by government agency", Active = true, ListOrder = 11 },
                    new ListItemEntity { ListItemId = 480, ListTypeCode = "incidenttype", Code = "PUBLIC", Item = "Community Affairs", Description = "Public complaints or events that may impact the public's perception of the company or its products.", Active = true, ListOrder = 12 },
                    new ListItemEntity { ListItemId = 489, ListTypeCode = "personrelationship", Code = "EMPLOYEE", Item = "Employee", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 492, ListTypeCode = "personrelationship", Code = "CONTRACTOR", Item = "Contractor", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 493, ListTypeCode = "personrelationship", Code = "PUBLIC", Item = "Member of the Public", Description = "", Active = true, ListOrder = 4 },
                    new ListItemEntity { ListItemId = 494, ListTypeCode = "personrelationship", Code = "OTHER", Item = "Other", Description = "", Active = true, ListOrder = 999 },
                    new ListItemEntity { ListItemId = 1343, ListTypeCode = "probability", Code = "REMOTE", Item = "Remote", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 1344, ListTypeCode = "probability", Code = "UNLIKELY", Item = "Unlikely", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1345, ListTypeCode = "probability", Code = "LIKELY", Item = "Likely", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1346, ListTypeCode = "probability", Code = "FREQUENT", Item = "Frequent", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 1339, ListTypeCode = "severity", Code = "MINOR", Item = "Minor", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 1340, ListTypeCode = "severity", Code = "MODERATE", Item = "Moderate", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1341, ListTypeCode = "severity", Code = "MAJOR", Item = "Major", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1342, ListTypeCode = "severity", Code = "SERIOUS", Item = "Serious", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 1351, ListTypeCode = "taskpriority", Code = "", Item = "Low", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1352, ListTypeCode = "taskpriority", Code = "", Item = "Medium", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1353, ListTypeCode = "taskpriority", Code = "", Item = "High", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 608, ListTypeCode = "unittype", Code = "CONCENTRATION", Item = "Concentration", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 83, ListTypeCode = "unittype", Code = "AREA", Item = "Area", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 84, ListTypeCode = "unittype", Code = "CURRENCY", Item = "Currency", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 85, ListTypeCode = "unittype", Code = "DISTANCE", Item = "Distance", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 86, ListTypeCode = "unittype", Code = "ENERGY", Item = "Energy", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 87, ListTypeCode = "unittype", Code = "RADIATION-LEVEL", Item = "Radiation Level", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 88, ListTypeCode = "unittype", Code = "SCALAR", Item = "Scalar", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 89, ListTypeCode = "unittype", Code = "SOUND-LEVEL", Item = "Sound Level", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 90, ListTypeCode = "unittype", Code = "TIME", Item = "Time", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 91, ListTypeCode = "unittype", Code = "VELOCITY", Item = "Velocity", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 92, ListTypeCode = "unittype", Code = "VOLUME", Item = "Volume", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 93, ListTypeCode = "unittype", Code = "VOLUME-CONCENTRATION", Item = "Volume Concentration", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 94, ListTypeCode = "unittype", Code = "VOLUME-FLOW-RATE", Item = "Volume Flow Rate", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 95, ListTypeCode = "unittype", Code = "WEIGHT", Item = "Weight", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 96, ListTypeCode = "unittype", Code = "ACCELERATION", Item = "Weighted Acceleration", Description = "", Active = true, ListOrder = 0 }
                };
            }
        }

        /// <summary>
        /// French counterpart of EnglishData, with the same 42 ListItemIds, ListTypeCodes, Codes
        /// and ListOrder values. Only Item and Description text differ, and the unittype rows
        /// appear in a different sequence. It is called only from the static constructor, so its
        /// array is built once and then returned by GetData for "fr" in any letter case.
        /// </summary>
        static IEnumerable<ListItemEntity> FrenchData
        {
            // Has no setter or backing field, so these rows change only by editing the array
            // literal below, and the change is seen once per process, when the static constructor
            // reads it.
            get
            {
                // Within personrelationship the ListOrder values are 0, 3, 4 and 999. Sorting by
                // ListOrder therefore gives Employé, Entrepreneur, Membre du public and then
                // Autre, whatever each row's position in the array. Every unittype row has
                // ListOrder 0, so a sort on ListOrder alone leaves their relative order to the
                // sort method and to array position. That position differs from English:
                // ACCELERATION (id 96) is second here but last in the English array.
                return new[]
                {
                    new ListItemEntity { ListItemId = 470, ListTypeCode = "incidenttype", Code = "INJURY", Item = "Blessure", Description = "Dommage physique corporel", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 473, ListTypeCode = "incidenttype", Code = "ILLNESS", Item = "Maladie", Description = "Condition anormale causée par des facteurs environnementaux", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 474, ListTypeCode = "incidenttype", Code = "ENVIRONMENTAL", Item = "Rejet environnemental", Description = "Déversement ou rejet d'une substance", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 475, ListTypeCode = "incidenttype", Code = "FIRE", Item = "Incendie", Description = "Une combustion incontrôlable et destructive d'un materiau ", Active = true, ListOrder = 4 },
                    new ListItemEntity { ListItemId = 476, ListTypeCode = "incidenttype", Code = "EXPLOSION", Item = "Explosion", Description = "Une dégagement soudain ou violent d'énergie mécanique ou chimique", Active = true, ListOrder = 5 },
                    new ListItemEntity { ListItemId = 471, ListTypeCode = "incidenttype", Code = "MVA", Item = "Véhicules Motorisés", Description = "Un accident impliquant un véhicule étant un véhicule de compagnie ou ayant lieu sur le site de la compagnie ", Active = true, ListOrder = 6 },
                    new ListItemEntity { ListItemId = 472, ListTypeCode = "incidenttype", Code = "PROPERTY", Item = "Dommages à la propriété", Description = "Dommages à la propriété de l'entreprise", Active = true, ListOrder = 7 },
                    new ListItemEntity { ListItemId = 477, ListTypeCode = "incidenttype", Code = "EQUIPMENT", Item = "Défaillance de l'équipement", Description = "Une défaillance de l'équipement", Active = true, ListOrder = 8 },
                    new ListItemEntity { ListItemId = 469, ListTypeCode = "incidenttype", Code = "QUALITY", Item = "Qualité", Description = "Customer concerns and issues", Active = true, ListOrder = 9 },
                    new ListItemEntity { ListItemId = 478, ListTypeCode = "incidenttype", Code = "SECURITY", Item = "Sécurité", Description = "Violation de propriété", Active = true, ListOrder = 10 },
                    new ListItemEntity { ListItemId = 479, ListTypeCode = "incidenttype", Code = "CITATION", Item = "Réglementation", Description = "Une notification fait par un organisme gouvernemental ", Active = true, ListOrder = 11 },
                    new ListItemEntity { ListItemId = 480, ListTypeCode = "incidenttype", Code = "PUBLIC", Item = "Affaires communautaires", Description = "Plaintes du public ou événements susceptibles d'influencer la perception du public de l'entreprise ou de ses produits.", Active = true, ListOrder = 12 },
                    new ListItemEntity { ListItemId = 489, ListTypeCode = "personrelationship", Code = "EMPLOYEE", Item = "Employé", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 492, ListTypeCode = "personrelationship", Code = "CONTRACTOR", Item = "Entrepreneur", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 493, ListTypeCode = "personrelationship", Code = "PUBLIC", Item = "Membre du public", Description = "", Active = true, ListOrder = 4 },
                    new ListItemEntity { ListItemId = 494, ListTypeCode = "personrelationship", Code = "OTHER", Item = "Autre", Description = "", Active = true, ListOrder = 999 },
                    new ListItemEntity { ListItemId = 1343, ListTypeCode = "probability", Code = "REMOTE", Item = "Éloigné ", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 1344, ListTypeCode = "probability", Code = "UNLIKELY", Item = "Improbable", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1345, ListTypeCode = "probability", Code = "LIKELY", Item = "Probable", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1346, ListTypeCode = "probability", Code = "FREQUENT", Item = "Fréquent", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 1339, ListTypeCode = "severity", Code = "MINOR", Item = "Mineur", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 1340, ListTypeCode = "severity", Code = "MODERATE", Item = "Modéré", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1341, ListTypeCode = "severity", Code = "MAJOR", Item = "Majeur", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1342, ListTypeCode = "severity", Code = "SERIOUS", Item = "Sérieux", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 1351, ListTypeCode = "taskpriority", Code = "", Item = "Faible ", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1352, ListTypeCode = "taskpriority", Code = "", Item = "Moyen", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1353, ListTypeCode = "taskpriority", Code = "", Item = "Élevé", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 608, ListTypeCode = "unittype", Code = "CONCENTRATION", Item = "Concentration", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 96, ListTypeCode = "unittype", Code = "ACCELERATION", Item = "Accélération pondérée", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 93, ListTypeCode = "unittype", Code = "VOLUME-CONCENTRATION", Item = "Concentration", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 94, ListTypeCode = "unittype", Code = "VOLUME-FLOW-RATE", Item = "Débit", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 84, ListTypeCode = "unittype", Code = "CURRENCY", Item = "Devise", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 85, ListTypeCode = "unittype", Code = "DISTANCE", Item = "Distance", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 86, ListTypeCode = "unittype", Code = "ENERGY", Item = "Énergie", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 87, ListTypeCode = "unittype", Code = "RADIATION-LEVEL", Item = "Niveau de radiation", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 89, ListTypeCode = "unittype", Code = "SOUND-LEVEL", Item = "Niveau sonore", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 95, ListTypeCode = "unittype", Code = "WEIGHT", Item = "Poids", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 88, ListTypeCode = "unittype", Code = "SCALAR", Item = "Scalaire", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 90, ListTypeCode = "unittype", Code = "TIME", Item = "Temps", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 91, ListTypeCode = "unittype", Code = "VELOCITY", Item = "Vitesse", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 92, ListTypeCode = "unittype", Code = "VOLUME", Item = "Volume", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 83, ListTypeCode = "unittype", Code = "AREA", Item = "Zone", Description = "", Active = true, ListOrder = 0 }
                };
            }
        }

        /// <summary>
        /// Spanish counterpart, again with the same 42 ListItemIds and the same ListTypeCodes,
        /// Codes and ListOrder values. Like FrenchData, it is called only from the static
        /// constructor, so its array is built once and then returned by GetData for any code equal
        /// to "es" ignoring case.
        /// </summary>
        static IEnumerable<ListItemEntity> SpanishData
        {
            // Like the other two getters, it is a plain get that builds its array fresh; the
            // dictionary keeps the one array made when the static constructor runs.
            get
            {
                // The three taskpriority rows share one Code value, so only ListItemId (1351 to
                // 1353) and ListOrder (1 to 3) tell Bajo, Medio and Alto apart. Matching these
                // rows to another language must therefore go by id, not by Code. The probability
                // and severity lists each use ListOrder 0 to 3: REMOTE is 0 and FREQUENT is 3,
                // while severity runs from MINOR at 0 to SERIOUS at 3.
                return new[]
                {
                    new ListItemEntity { ListItemId = 470, ListTypeCode = "incidenttype", Code = "INJURY", Item = "Lesión", Description = "Physical damage to the body", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 473, ListTypeCode = "incidenttype", Code = "ILLNESS", Item = "Enfermedad Ocupacional", Description = "An abnormal condition or disorder caused by environmental factors", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 474, ListTypeCode = "incidenttype", Code = "ENVIRONMENTAL", Item = "Descarga Ambiental", Description = "A spill or release of a substance", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 475, ListTypeCode = "incidenttype", Code = "FIRE", Item = "Incendio", Description = "A destructive or uncontrolled burning of any material", Active = true, ListOrder = 4 },
                    new ListItemEntity { ListItemId = 476, ListTypeCode = "incidenttype", Code = "EXPLOSION", Item = "Explosión", Description = "A sudden or violent release of mechanical or chemical energy", Active = true, ListOrder = 5 },
                    new ListItemEntity { ListItemId = 471, ListTypeCode = "incidenttype", Code = "MVA", Item = "Accidente de Vehículo Automotor", Description = "A motor vehicle accident that involves a company vehicle or occurs on company premises", Active = true, ListOrder = 6 },
                    new ListItemEntity { ListItemId = 472, ListTypeCode = "incidenttype", Code = "PROPERTY", Item = "Daños a la Propiedad", Description = "Damage to company property", Active = true, ListOrder = 7 },
                    new ListItemEntity { ListItemId = 477, ListTypeCode = "incidenttype", Code = "EQUIPMENT", Item = "Falla de Equipo", Description = "A failure of equipment", Active = true, ListOrder = 8 },
                    new ListItemEntity { ListItemId = 469, ListTypeCode = "incidenttype", Code = "QUALITY", Item = "Calidad ", Description = "Customer concerns and issues", Active = true, ListOrder = 9 },
                    new ListItemEntity { ListItemId = 478, ListTypeCode = "incidenttype", Code = "SECURITY", Item = "Seguridad", Description = "A breech in access", Active = true, ListOrder = 10 },
                    new ListItemEntity { ListItemId = 479, ListTypeCode = "incidenttype", Code = "CITATION", Item = "Regulatorio", Description = "A notification by government agency", Active = true, ListOrder = 11 },
                    new ListItemEntity { ListItemId = 480, ListTypeCode = "incidenttype", Code = "PUBLIC", Item = "Asuntos Comunitarios", Description = "Public complaints or events that may impact the public's perception of the company or its products.", Active = true, ListOrder = 12 },
                    new ListItemEntity { ListItemId = 489, ListTypeCode = "personrelationship", Code = "EMPLOYEE", Item = "Empleado", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 492, ListTypeCode = "personrelationship", Code = "CONTRACTOR", Item = "Contratista", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 493, ListTypeCode = "personrelationship", Code = "PUBLIC", Item = "Miembro del Público", Description = "", Active = true, ListOrder = 4 },
                    new ListItemEntity { ListItemId = 494, ListTypeCode = "personrelationship", Code = "OTHER", Item = "Otro", Description = "", Active = true, ListOrder = 999 },
                    new ListItemEntity { ListItemId = 1343, ListTypeCode = "probability", Code = "REMOTE", Item = "Remoto", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 1344, ListTypeCode = "probability", Code = "UNLIKELY", Item = "Improbable", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1345, ListTypeCode = "probability", Code = "LIKELY", Item = "Probable", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1346, ListTypeCode = "probability", Code = "FREQUENT", Item = "Frecuente", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 1339, ListTypeCode = "severity", Code = "MINOR", Item = "Menor", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 1340, ListTypeCode = "severity", Code = "MODERATE", Item = "Moderado", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1341, ListTypeCode = "severity", Code = "MAJOR", Item = "Mayor", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1342, ListTypeCode = "severity", Code = "SERIOUS", Item = "Serio", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 1351, ListTypeCode = "taskpriority", Code = "", Item = "Bajo", Description = "", Active = true, ListOrder = 1 },
                    new ListItemEntity { ListItemId = 1352, ListTypeCode = "taskpriority", Code = "", Item = "Medio", Description = "", Active = true, ListOrder = 2 },
                    new ListItemEntity { ListItemId = 1353, ListTypeCode = "taskpriority", Code = "", Item = "Alto ", Description = "", Active = true, ListOrder = 3 },
                    new ListItemEntity { ListItemId = 608, ListTypeCode = "unittype", Code = "CONCENTRATION", Item = "Concentración", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 96, ListTypeCode = "unittype", Code = "ACCELERATION", Item = "Aceleración Ponderada", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 83, ListTypeCode = "unittype", Code = "AREA", Item = "Área", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 93, ListTypeCode = "unittype", Code = "VOLUME-CONCENTRATION", Item = "Concentración de Volumen", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 85, ListTypeCode = "unittype", Code = "DISTANCE", Item = "Distancia", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 86, ListTypeCode = "unittype", Code = "ENERGY", Item = "Energía", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 88, ListTypeCode = "unittype", Code = "SCALAR", Item = "Escalar", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 90, ListTypeCode = "unittype", Code = "TIME", Item = "Hora", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 84, ListTypeCode = "unittype", Code = "CURRENCY", Item = "Moneda", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 87, ListTypeCode = "unittype", Code = "RADIATION-LEVEL", Item = "Nivel de Radiación", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 95, ListTypeCode = "unittype", Code = "WEIGHT", Item = "Peso", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 89, ListTypeCode = "unittype", Code = "SOUND-LEVEL", Item = "Sound Level", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 94, ListTypeCode = "unittype", Code = "VOLUME-FLOW-RATE", Item = "Tasa de Flujo de Volumen", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 91, ListTypeCode = "unittype", Code = "VELOCITY", Item = "Velocidad", Description = "", Active = true, ListOrder = 0 },
                    new ListItemEntity { ListItemId = 92, ListTypeCode = "unittype", Code = "VOLUME", Item = "Volumen", Description = "", Active = true, ListOrder = 0 }
                };
            }
        }
    }
}
