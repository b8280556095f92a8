// Stand-in for the remote hub server: records pushed by the app (entityrecord), returned (entitydata) and listed (entityresponsibilities).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace PrineVan.Stubs.HubServer
{
    /// <summary>
    /// Records kept as one file each, records/ENTITY/ID.json: the record's values, its child rows by
    /// relationship name (recursively) and its attachments (bytes in attachments/ID.bin). Who may see a
    /// record: the user who created it (CreatedBy) and the users named in its AssignedTo list (user
    /// names or user identifiers), which an administrator may edit.
    /// </summary>
    internal sealed class RecordStore
    {
        // RecordOperation and RecordResult as the app numbers them.
        private const int OperationLookup = 0, OperationRemove = 3, OperationNone = 4;
        private const int ResultNone = 0, ResultFailed = 2, ResultAdded = 3, ResultUpdated = 4, ResultRemoved = 5;
        private const string FileKey = "File";

        private readonly HubData data;

        public RecordStore(HubData data)
        {
            this.data = data;
        }

        private string RecordsFolder
        {
            get { return data.PathOf("records"); }
        }

        private string AttachmentsFolder
        {
            get { return data.PathOf("attachments"); }
        }

        /// <summary>
        /// The user's records with their versions. The list is authoritative, so an empty one (not 204,
        /// "nothing to change") tells the device to drop the records no longer assigned.
        /// </summary>
        public IResult Responsibilities(Session session)
        {
            var list = new JsonArray();
            foreach (JsonObject record in All().Where(r => IsVisible(r, session)).OrderBy(r => r.Int("Id")))
            {
                list.Add(new JsonObject { ["Id"] = record.Int("Id"), ["EntityName"] = record.Text("EntityName"), ["Version"] = record.Int("Version") });
            }
            return Json.Result(list);
        }

        /// <summary>One stored record in the recursive shape the app reads.</summary>
        public IResult EntityData(Session session, JsonObject request)
        {
            int? id = request.Int("EntityIdentifier") ?? request["EntityIdentifiers"].Int("Id");
            JsonObject record = id == null ? null : Find(id.Value);
            string entity = request.Text("EntityName");
            if (record == null || !Json.Same(record.Text("EntityName"), entity) || !Json.Same(record.Text("PartnerId"), session.PartnerId))
            {
                return Results.NotFound();
            }
            if (!IsVisible(record, session))
            {
                return Results.StatusCode(403);
            }

            var config = new HubConfig(data);
            JsonObject response = Node(record, record.Text("EntityName"), config.ModelOf(entity), config);
            response["StateName"] = record.Text("StateName");
            response["Version"] = record.Int("Version");
            return Json.Result(response);
        }

        /// <summary>
        /// Applies a pushed record (Add/Update/Remove, with its transition) and its child rows and files,
        /// and answers the result tree with server ids and the new version.
        /// </summary>
        public IResult Push(Session session, JsonObject request)
        {
            var config = new HubConfig(data);
            string entity = request.Text("EntityName");
            int? lookupId = LookupId(request);
            JsonObject record = lookupId == null ? null : Find(lookupId.Value);
            JsonObject response = Response(request, lookupId, ResultFailed);
            if (!config.HasEntity(entity) ||
                (record != null && (!Json.Same(record.Text("EntityName"), entity) || !Json.Same(record.Text("PartnerId"), session.PartnerId) || !IsVisible(record, session))))
            {
                return Json.Result(response);
            }

            if (Operation(request) == OperationRemove)
            {
                if (record != null)
                {
                    Delete(record);
                    response["Version"] = record.Int("Version") + 1;
                }
                response["Result"] = ResultRemoved;
                return Json.Result(response);
            }

            // An Update of a record the hub no longer has adds it again.
            bool isNew = record == null;
            string state = isNew ? request.Text("StateName") ?? config.FirstState(entity) : record.Text("StateName");
            string transition = request.Text("TransitionName");
            if (!string.IsNullOrEmpty(transition) && !Json.Same(transition, state) && !config.CanTransition(entity, state, transition))
            {
                return Json.Result(response);
            }
            // A value the record's model refuses (a text longer than its field's MaxLength) fails the push.
            if (config.Refuses(config.ModelOf(entity), request["Values"]))
            {
                return Json.Result(response);
            }
            if (isNew)
            {
                int id = data.NextId();
                record = new JsonObject
                {
                    ["Id"] = id,
                    ["EntityName"] = entity,
                    ["PartnerId"] = session.PartnerId,
                    ["CreatedBy"] = session.Username,
                    ["AssignedTo"] = new JsonArray(),
                    ["Version"] = 0,
                    ["Values"] = new JsonObject { ["Number"] = (config.CategoryCode(entity) ?? entity.ToUpperInvariant()) + "-" + id.ToString("D5") },
                    ["Records"] = new JsonObject()
                };
            }
            record["StateName"] = string.IsNullOrEmpty(transition) ? state : transition;
            MergeValues(record, request["Values"]);
            response["Responses"] = ApplyChildren(record, request["Records"]);
            record["Version"] = record.Int("Version") + 1;
            record["Modified"] = DateTime.UtcNow;
            Save(record);

            response["EntityIdentifier"] = record.Int("Id");
            response["Result"] = isNew ? ResultAdded : ResultUpdated;
            response["Version"] = record.Int("Version");
            response["StateName"] = record.Text("StateName");
            return Json.Result(response);
        }

        #region Child rows and files

        private JsonObject ApplyChildren(JsonObject parent, JsonNode requestRecords)
        {
            if (!(requestRecords is JsonObject groups))
            {
                return null;
            }
            var responses = new JsonObject();
            foreach (var group in groups)
            {
                var list = new JsonArray();
                foreach (JsonObject child in (group.Value as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    list.Add(ApplyChild(parent, group.Key, child));
                }
                responses[group.Key] = list;
            }
            return responses;
        }

        /// <summary>
        /// A child is found by its lookup id among all the parent's rows (a file push wraps the rows on its
        /// path under their entity names, which need not be the names they were pushed under).
        /// </summary>
        private JsonObject ApplyChild(JsonObject parent, string key, JsonObject request)
        {
            int operation = Operation(request);
            int? id = LookupId(request);
            JsonArray owner = null;
            JsonObject existing = null;
            foreach (var group in Groups(parent))
            {
                existing = id == null ? null : group.Value.OfType<JsonObject>().FirstOrDefault(c => c.Int("Id") == id);
                if (existing != null)
                {
                    owner = group.Value;
                    break;
                }
            }

            if (operation == OperationRemove)
            {
                if (existing != null)
                {
                    owner.Remove(existing);
                    DeleteFiles(existing);
                }
                return Response(request, id, ResultRemoved);
            }
            if (operation == OperationLookup || operation == OperationNone)
            {
                JsonObject unchanged = Response(request, id, ResultNone);
                if (existing != null)
                {
                    unchanged["Responses"] = ApplyChildren(existing, request["Records"]);
                }
                return unchanged;
            }

            bool isNew = existing == null;
            JsonObject child = existing ?? new JsonObject { ["Id"] = data.NextId(), ["Values"] = new JsonObject(), ["Records"] = new JsonObject() };
            if (key == FileKey && !TryStoreFile(child, request["Values"]))
            {
                return Response(request, id, ResultFailed);
            }
            MergeValues(child, request["Values"]);
            if (isNew)
            {
                JsonObject groups = parent["Records"] as JsonObject ?? (JsonObject)(parent["Records"] = new JsonObject());
                (groups[key] as JsonArray ?? (JsonArray)(groups[key] = new JsonArray())).Add(child);
            }
            JsonObject response = Response(request, child.Int("Id"), isNew ? ResultAdded : ResultUpdated);
            response["Responses"] = ApplyChildren(child, request["Records"]);
            return response;
        }

        /// <summary>Keeps the bytes of a pushed file (Values.Data, base64) beside the records; false when they are not base64.</summary>
        private bool TryStoreFile(JsonObject file, JsonNode values)
        {
            string base64 = values.Text("Data");
            if (base64 == null)
            {
                return true;
            }
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(base64);
            }
            catch (FormatException)
            {
                return false;
            }
            string name = file.Int("Id") + ".bin";
            Directory.CreateDirectory(AttachmentsFolder);
            File.WriteAllBytes(Path.Combine(AttachmentsFolder, name), bytes);
            file["DataFile"] = name;
            file["Values"]["Size"] = bytes.Length;
            return true;
        }

        /// <summary>Values are a partial update: the keys sent replace the stored ones (file bytes are kept apart).</summary>
        private static void MergeValues(JsonObject target, JsonNode values)
        {
            if (values is JsonObject incoming)
            {
                JsonObject stored = target["Values"] as JsonObject ?? (JsonObject)(target["Values"] = new JsonObject());
                foreach (var pair in incoming.Where(p => !(target["DataFile"] != null && p.Key.Equals("Data", StringComparison.OrdinalIgnoreCase))))
                {
                    stored[pair.Key] = pair.Value?.DeepClone();
                }
            }
        }

        private static JsonObject Response(JsonObject request, int? entityIdentifier, int result)
        {
            return new JsonObject
            {
                ["RecordIdentifier"] = request.Text("RecordIdentifier"),
                ["EntityIdentifier"] = entityIdentifier,
                ["Result"] = result,
                ["Version"] = null,
                ["StateName"] = null,
                ["Responses"] = null
            };
        }

        private static int Operation(JsonObject request)
        {
            string text = request.Text("Operation");
            if (int.TryParse(text, out int value))
            {
                return value;
            }
            int index = Array.FindIndex(new[] { "Lookup", "Add", "Update", "Remove", "None" }, n => Json.Same(n, text));
            return index;
        }

        private static int? LookupId(JsonObject request)
        {
            return (request["Lookup"] as JsonObject)?["Values"].Int("Id");
        }

        #endregion

        #region The recursive shape of entitydata

        /// <summary>
        /// A stored row as the app reads it: values that the model names as relationships become bare
        /// references (Id and EntityName only), the others Fields; child rows and files go under
        /// Relationships by the name they were pushed under.
        /// </summary>
        private JsonObject Node(JsonObject stored, string entityName, string modelName, HubConfig config)
        {
            var fields = new JsonObject();
            var relationships = new JsonObject();
            foreach (var pair in stored["Values"] as JsonObject ?? new JsonObject())
            {
                string related = config.RelatedModel(modelName, pair.Key);
                if (related == null)
                {
                    fields[pair.Key] = pair.Value?.DeepClone();
                    continue;
                }
                var references = new JsonArray();
                IEnumerable<JsonNode> ids = pair.Value is JsonArray array ? array : new[] { pair.Value };
                foreach (JsonNode id in ids.Where(i => i != null))
                {
                    references.Add(Item(id.DeepClone(), related, null, null));
                }
                if (references.Count > 0)
                {
                    relationships[pair.Key] = references;
                }
            }

            foreach (var group in Groups(stored))
            {
                string childModel = config.RelatedModel(modelName, group.Key) ?? group.Key;
                var items = new JsonArray();
                foreach (JsonObject child in group.Value.OfType<JsonObject>())
                {
                    items.Add(child["DataFile"] != null || group.Key == FileKey
                        ? Item(child.Int("Id"), FileKey, child["Values"]?.DeepClone() ?? new JsonObject(), null)
                        : Node(child, childModel, childModel, config));
                }
                if (items.Count > 0)
                {
                    relationships[group.Key] = items;
                }
            }
            return Item(stored.Int("Id"), entityName, fields, relationships);
        }

        private static JsonObject Item(JsonNode id, string entityName, JsonNode fields, JsonNode relationships)
        {
            return new JsonObject
            {
                ["Id"] = id,
                ["EntityName"] = entityName,
                ["StateName"] = null,
                ["Version"] = null,
                ["Fields"] = fields,
                ["Relationships"] = relationships
            };
        }

        #endregion

        #region Files of the records folder

        private static IEnumerable<KeyValuePair<string, JsonArray>> Groups(JsonObject row)
        {
            return (row["Records"] as JsonObject ?? new JsonObject())
                .Where(g => g.Value is JsonArray)
                .Select(g => new KeyValuePair<string, JsonArray>(g.Key, (JsonArray)g.Value))
                .ToList();
        }

        private bool IsVisible(JsonObject record, Session session)
        {
            return Json.Same(record.Text("PartnerId"), session.PartnerId) &&
                (Json.Same(record.Text("CreatedBy"), session.Username) ||
                 (record["AssignedTo"] as JsonArray ?? new JsonArray()).OfType<JsonValue>()
                    .Any(a => a.TryGetValue(out string who) && (Json.Same(who, session.Username) || Json.Same(who, session.UserIdentifier))));
        }

        private IEnumerable<JsonObject> All()
        {
            if (!Directory.Exists(RecordsFolder))
            {
                return Enumerable.Empty<JsonObject>();
            }
            return Directory.EnumerateFiles(RecordsFolder, "*.json", SearchOption.AllDirectories)
                .Select(f => Json.ReadFile(f) as JsonObject).Where(r => r != null).ToList();
        }

        private JsonObject Find(int id)
        {
            string path = Directory.Exists(RecordsFolder)
                ? Directory.EnumerateFiles(RecordsFolder, id + ".json", SearchOption.AllDirectories).FirstOrDefault() : null;
            return path == null ? null : Json.ReadFile(path) as JsonObject;
        }

        private string PathOf(JsonObject record)
        {
            string entity = string.Concat(record.Text("EntityName").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            return Path.Combine(RecordsFolder, entity, record.Int("Id") + ".json");
        }

        private void Save(JsonObject record)
        {
            string path = PathOf(record);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, record.ToJsonString(new System.Text.Json.JsonSerializerOptions(Json.Options) { WriteIndented = true }));
        }

        private void Delete(JsonObject record)
        {
            File.Delete(PathOf(record));
            DeleteFiles(record);
        }

        private void DeleteFiles(JsonObject row)
        {
            string file = row.Text("DataFile");
            if (file != null)
            {
                File.Delete(Path.Combine(AttachmentsFolder, Path.GetFileName(file)));
            }
            foreach (var group in Groups(row))
            {
                foreach (JsonObject child in group.Value.OfType<JsonObject>())
                {
                    DeleteFiles(child);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// What the records need from the models and workflows of the data folder: an entity's model, the
    /// model each relationship points at, the states and transitions, the category code.
    /// </summary>
    internal sealed class HubConfig
    {
        private readonly XElement models;
        private readonly XElement workflows;

        public HubConfig(HubData data)
        {
            models = Load(data.PathOf("models.xml"));
            workflows = Load(data.PathOf("workflows.xml"));
        }

        public bool HasEntity(string entity)
        {
            return Workflow(entity) != null;
        }

        public string ModelOf(string entity)
        {
            return Attribute(Workflow(entity), "Model") ?? entity;
        }

        public string CategoryCode(string entity)
        {
            return Attribute(Workflow(entity), "CategoryCode");
        }

        public string FirstState(string entity)
        {
            return Workflow(entity)?.Elements("EntityState").Select(s => Attribute(s, "Name")).FirstOrDefault();
        }

        public bool CanTransition(string entity, string from, string to)
        {
            return Workflow(entity)?.Elements("EntityState").Where(s => Json.Same(Attribute(s, "Name"), from))
                .SelectMany(s => s.Elements("StateTransition"))
                .Any(t => Json.Same(Attribute(t, "To"), to) && (Attribute(t, "EntityName") == null || Json.Same(Attribute(t, "EntityName"), entity))) == true;
        }

        /// <summary>Whether a text value is longer than the MaxLength its field has in the model (the size of its column).</summary>
        public bool Refuses(string model, JsonNode values)
        {
            XElement element = Model(model);
            return (values as JsonObject ?? new JsonObject()).Any(v => v.Value is JsonValue value && value.TryGetValue(out string text)
                && int.TryParse(Attribute(element?.Elements("ModelField").FirstOrDefault(f => Attribute(f, "Name") == v.Key), "MaxLength"), out int maximum) && text.Length > maximum);
        }

        /// <summary>The model a relationship of <paramref name="model"/> points at, or null when it is a plain field.</summary>
        public string RelatedModel(string model, string relationship)
        {
            XElement element = Model(model)?.Elements("ModelRelationship").FirstOrDefault(r => Attribute(r, "Name") == relationship);
            return Attribute(element, "Model");
        }

        private XElement Model(string name)
        {
            return models?.Descendants("Model").FirstOrDefault(m => Json.Same(Attribute(m, "Name"), name));
        }

        private XElement Workflow(string entity)
        {
            return workflows?.Descendants("WorkflowEntity").FirstOrDefault(w => Json.Same(Attribute(w, "Name") ?? Attribute(w, "Model"), entity));
        }

        private static string Attribute(XElement element, string name)
        {
            return element?.Attribute(name)?.Value;
        }

        private static XElement Load(string path)
        {
            return File.Exists(path) ? XDocument.Load(path).Root : null;
        }
    }
}
