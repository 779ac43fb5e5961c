/*
 * Reads one level description, stored as JSON, and turns it into a LevelContent. Load first clears
 * the single LevelContent the loader owns. It then opens the level, either as a loose file or as
 * an entry of levels.zip, reads the whole document into a JObject and closes the stream. Finally
 * it fills the content section by section, ending with the lights picked out of the entities.
 * Opens and closes must come in pairs, because the two stream fields allow only one open level at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Ixrivan.Engine;
using Ixrivan.Engine.Services;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ParkingMania.Services.Data
{
    using Path = System.IO.Path;
    public class LevelContentLoader
    {
        private static readonly string LevelContentPrefix =
            Path.Combine("content", "parkingmanialevels");

        private ILogger _logger;
        /// <summary>
        /// Created once and reused: every Load clears and refills this same object. A LevelContent
        /// returned earlier therefore changes when the next level loads.
        /// </summary>
        private readonly LevelContent _content;
        /// <summary>
        /// The stream handed out by OpenLevelContentStream. While it is non-null, a level is open
        /// and must be closed before the next open.
        /// </summary>
        private Stream _levelContentStream;
        /// <summary>
        /// Set only when the stream came from levels.zip, so that closing the stream also closes
        /// the archive it reads through.
        /// </summary>
        private ZipFile _levelContentZipFile;

        public LevelContentLoader()
        {
            _logger = LoggingService.GetLogger<LevelContentLoader>();
            _content = new LevelContent();
        }

        public LevelContent Load(string jsonPath)
        {
            _LoadLevelContent(jsonPath);
            return _content;
        }

        private void _LoadLevelContent(string jsonPath)
        {
            _logger.Log("_LoadLevelContent()");

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Clearing first keeps the lists of the previous level out of this one.
            _content.Clear();

            JObject levelContent;

            // If the level exists neither as a file nor in the archive, this is null and the
            // StreamReader below throws ArgumentNullException.
            Stream levelContentStream = OpenLevelContentStream(jsonPath);

            using (var reader = new StreamReader(levelContentStream))
            using (var jsonReader = new JsonTextReader(reader))
            {
                levelContent = (JObject)JToken.ReadFrom(jsonReader);
            }

            CloseLevelContentStream(levelContentStream);

            _ParseLevelContent(levelContent);

            stopwatch.Stop();
            _logger.Log($"_LoadLevelContent() took {stopwatch.ElapsedMilliseconds} ms");
        }

        public Stream OpenLevelContentStream(string path)
        {
            // Enforces the one-stream-at-a-time rule: a second open without a close is reported
            // here.
            Trace.Assert(_levelContentStream == null);

            // First, try find a raw file

            string combinedPath = Path.Combine(LevelContentPrefix, path);

            if (Ixrivan.Engine.Tools.FileStorage.ROMFileExists(combinedPath))
            {
                return _levelContentStream = TitleContainer.OpenStream(combinedPath);
            }

            // Next, look for zip archive

            Stream archiveStream = Ixrivan.Engine.Tools.FileStorage.ROMOpenForSeeking(Path.Combine(
                LevelContentPrefix, "levels.zip"));

            if (archiveStream != null)
            {
                // ZipFile finds entries through the archive's central directory, which needs a
                // seekable stream.
                var zip = new ZipFile(archiveStream);
                // The path is normalised to zip-entry form, so a backslash-separated path matches
                // an entry stored with forward slashes.
                ZipEntry entry = zip.GetEntry(ZipEntry.CleanName(path));

                if (entry != null)
                {
                    _levelContentStream = zip.GetInputStream(entry);
                    // The archive must stay open as long as the entry stream, because the entry is
                    // read through it.
                    _levelContentZipFile = zip;
                    return _levelContentStream;
                }
            }

            return null;
        }

        public void CloseLevelContentStream(Stream stream)
        {
            Trace.Assert(stream == _levelContentStream);

            _levelContentStream.Dispose();
            _levelContentStream = null;

            if (_levelContentZipFile != null)
            {
                _levelContentZipFile.Close();
                _levelContentZipFile = null;
            }
        }

        private void _ParseLevelContent(JObject root)
        {
            string name, backdrop;
            var isNightLevel = false;

            name = (string)root["name"];
            backdrop = (string)root["backdrop"];

            var night = root["night"];
            if (night != null)
            {
                isNightLevel = (bool)night;
            }

            // The backdrop becomes a forward-slash path without its extension: tiles\day01.png
            // turns into tiles/day01. A backdrop with no dot makes LastIndexOf return -1, and
            // Substring then throws.
            backdrop = backdrop.Replace('\\', '/');
            backdrop = backdrop.Substring(0, backdrop.LastIndexOf('.'));

            // Bounds must hold at least four numbers, read in order as X, Y, width and height.
            JArray bounds = (JArray)root["bounds"];

            _content.Name = name;
            _content.IsNightLevel = isNightLevel;
            _content.BackdropTexture = backdrop;
            _content.Bounds = new Rectangle(
                (int)bounds[0], (int)bounds[1], (int)bounds[2], (int)bounds[3]);

            // Every section key must be present. A missing key yields null and the loop in its
            // parser throws, while an empty array or object is fine.
            _ParseEntities(root);
            _ParseTriggers(root);
            _ParsePolygons(root);
            _ParsePaths(root);
            _ParseObjectives(root);

            // Lights are chosen only after the entities are parsed, by exact match of each
            // entity's object name against these two names.
            var lightNames = new List<string>
            {
                "Light1",
                "Light2"
            };

            List<LevelEntity> lights = _content.Entities.FindAll(entity => lightNames.Contains(entity.ObjectName));
            _content.Lights.AddRange(lights);
        }

        private void _ParseEntities(JObject root)
        {
            // The entities section is an object whose keys are layer names and whose values are
            // arrays of entity objects.
            foreach (KeyValuePair<string, JToken> layer in (JObject)root["entities"])
            {
                var layerName = layer.Key;

                foreach (var value in (JArray)layer.Value)
                {
                    JObject entityValue = (JObject)value;

                    string typeString = (string)entityValue["type"];
                    string name = (string)entityValue["name"];
                    JToken objNameObj = entityValue["objname"];
                    // Optional fields fall back to defaults: the object name to the entity name,
                    // angle to 0, scale to 1, visible to true and animation to 0.
                    string objname = objNameObj != null ? (string)objNameObj : name;
                    float posX = (float)value["x"], posY = (float)value["y"];

                    JToken angleObj = entityValue["angle"];
                    int angle = angleObj != null ? (int)angleObj : 0;

                    JToken scaleObj = entityValue["scale"];
                    float scale = scaleObj != null ? (float)scaleObj : 1.0f;

                    JToken visibleObj = entityValue["visible"];
                    bool visible = visibleObj != null ? (bool)visibleObj : true;

                    JToken animationObj = entityValue["animation"];
                    int animation = animationObj != null ? (int)animationObj : 0;

                    LevelEntityType type = LevelEntity.GetTypeFromString(typeString);

                    // The layer key must spell a LevelLayer member exactly. Enum.Parse here is
                    // case-sensitive and throws ArgumentException otherwise.
                    var entity = new LevelEntity
                    {
                        Type = type,
                        Name = name,
                        ObjectName = objname,
                        Layer = (LevelLayer)Enum.Parse(typeof(LevelLayer), layerName),
                        Position = new Vector2(posX, posY),
                        AnimationType = animation,
                        Angle = angle,
                        Scale = scale,
                        IsVisible = visible
                    };
                    _content.Entities.Add(entity);
                }
            }
        }

        private void _ParseTriggers(JObject root)
        {
            // Triggers are keyed by name. Each holds an optional oneshot flag plus arrays of
            // conditions and actions, kept in file order.
            foreach (KeyValuePair<string, JToken> triggerContent in (JObject)root["triggers"])
            {
                var triggerName = triggerContent.Key;
                JObject triggerObject = (JObject)triggerContent.Value;

                JToken oneshotObj = triggerObject["oneshot"];
                // Only a real JSON boolean can clear oneshot. A missing key or any other token
                // type, such as the string "false" or the number 0, leaves it true.
                var oneshot = oneshotObj != null && oneshotObj.Type == JTokenType.Boolean
                    ? (bool)oneshotObj
                    : true;

                var data = new TriggerEntity(triggerName, oneshot);

                foreach (JObject condition in (JArray)triggerObject["conditions"])
                {
                    string conditionKey = (string)condition["type"];
                    // Operands are optional, so an absent operand arrives as an empty string.
                    string op1Value = string.Empty;
                    var op1Obj = condition["op1"];
                    if (op1Obj != null)
                    {
                        op1Value = (string)op1Obj;
                    }

                    string op2Value = string.Empty;
                    var op2Obj = condition["op2"];
                    if (op2Obj != null)
                    {
                        op2Value = (string) op2Obj;
                    }

                    var conditionData = new TriggerConditionData
                    {
                        Condition = conditionKey,
                        ConditionOp1 = op1Value,
                        ConditionOp2 = op2Value
                    };

                    data.Conditions.Add(conditionData);
                }

                foreach (JObject action in (JArray)triggerObject["actions"])
                {
                    string actionKey = (string)action["type"];
                    string op1Value = string.Empty;
                    var op1Obj = action["op1"];
                    if (op1Obj != null)
                    {
                        op1Value = (string)op1Obj;
                    }

                    string op2Value = string.Empty;
                    var op2Obj = action["op2"];
                    if (op2Obj != null)
                    {
                        op2Value = (string)op2Obj;
                    }

                    var actionData = new TriggerActionData
                    {
                        Action = actionKey,
                        ActionOp1 = op1Value,
                        ActionOp2 = op2Value
                    };

                    data.Actions.Add(actionData);
                }

                _content.Triggers.Add(data);
            }
        }

        private void _ParsePolygons(JObject root)
        {
            foreach (JObject polygonValue in (JArray)root["polygons"])
            {
                PolygonEntity polygonData = new PolygonEntity();
                polygonData.Name = (string)polygonValue["name"];
                polygonData.Type = (string)polygonValue["type"];

                List<Vector2> points = new List<Vector2>();
                // Each point is a two-element array, and its coordinates are read as integers
                // before becoming a Vector2.
                foreach (JArray point in (JArray)polygonValue["points"])
                {
                    points.Add(new Vector2((int)point[0], (int)point[1]));
                }
                polygonData.Points = points;

                _content.Polygons.Add(polygonData);
            }
        }

        private void _ParsePaths(JObject root)
        {
            // Paths come from the "dynamics" section. Each one names a polygon and carries an
            // integer speed and a car type string.
            foreach (JObject pathValue in (JArray)root["dynamics"])
            {
                var pathEntity = new PathEntity
                {
                    PathPolygonName = (string)pathValue["path"],
                    Speed = (int)pathValue["speed"],
                    Cartype = (string)pathValue["cartype"]
                };

                _content.Paths.Add(pathEntity);
            }
        }

        private void _ParseObjectives(JObject root)
        {
            foreach (JObject objectiveValue in (JArray)root["objectives"])
            {
                var text = (string)objectiveValue["text"];
                var money = (int)objectiveValue["score"];
                var objective = new ObjectiveEntity()
                {
                    Text = text,
                    Money = money
                };

                _content.Objectives.Add(objective);
            }
        }
    }
}
