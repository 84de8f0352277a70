using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Media;

namespace Informer.Online.Classes
{
    // сереализация для параметров текстовых сообщений

    public class FloatingMessagesConfig
    {
        public int FormatVersion { get; set; } = 2;
        public Dictionary<string, TextRenderingProps> StyleTemplates { get; set; } = new Dictionary<string, TextRenderingProps>();
        public Dictionary<string, FloatingMessageMotionProps> MotionTemplates { get; set; } = new Dictionary<string, FloatingMessageMotionProps>();
        public Dictionary<uint, FloatingMessageConfigEntry> Messages { get; set; } = new Dictionary<uint, FloatingMessageConfigEntry>();

        /// <summary>
        /// Returns the file's FormatVersion. When it differs from the current one, nothing is
        /// loaded and the templates and messages stay as they were, so the caller can tell a stale
        /// file from a loaded one by comparing the result with FormatVersion.
        /// </summary>
        public int LoadFromJSON(string json)
        {
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true });
            // GetProperty throws when the root has no FormatVersion, and GetInt32 throws when it
            // is not an integer, so a file without a version never reaches deserialization.
            int v = doc.RootElement.GetProperty("FormatVersion").GetInt32();
            // The version is checked before the full deserialize so a file in another layout is
            // turned away instead of being half read into the new types.
            if (v != FormatVersion)
                return v;
            // This builds a separate instance, and only its three collections are copied over
            // below. FormatVersion keeps this object's own value, which the check above has
            // already matched.
            var data = JsonSerializer.Deserialize<FloatingMessagesConfig>(doc, GetJsonOptions());
            // These replace the whole dictionaries rather than merging into them, so any template
            // or message missing from the file is gone after a load. A collection absent from the
            // JSON keeps the empty dictionary made by the new instance's initializer.
            StyleTemplates = data.StyleTemplates;
            MotionTemplates = data.MotionTemplates;
            Messages = data.Messages;
            return FormatVersion;
        }

        /// <summary>
        /// Loading and saving share these options so the custom converters read back exactly what
        /// they wrote. Because WhenWritingNull is set, unset override fields in Style and Motion
        /// are left out of the saved file and come back as null on load.
        /// </summary>
        private JsonSerializerOptions GetJsonOptions()
        {
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                AllowTrailingCommas = true,
                WriteIndented = true,
                Converters =
                {
                    new FontWeightJsonConverter(),
                    new FontStyleJsonConverter(),
                    new WPFColorJsonConverter(),
                    new WPFRectJsonConverter(),
                    new TimeSpanJsonConverter()
                }
            };
            return options;
        }

        public string SaveToJSON() =>
            JsonSerializer.Serialize(this, GetJsonOptions());

        /// <summary>
        /// ColorConverter accepts named colors and "#AARRGGBB" style strings and throws on anything
        /// it cannot parse.
        /// </summary>
        public static System.Windows.Media.Color ColorFromString(string color)
            => (System.Windows.Media.Color)ColorConverter.ConvertFromString(color);

        /// <summary>
        /// Replaces every template and message with the built-in set. Each dictionary is cleared
        /// first, so calling this again after a load leaves no loaded entries mixed in.
        /// </summary>
        public void DefaultConfig()
        {
            StyleTemplates.Clear();
            StyleTemplates["Default"] = new TextRenderingProps
            {
                FontFamily = "Cambria",
                FontSize = 26f,
                Color = Colors.Wheat,
                FontWeight = FontWeights.Bold,
                FontStyle = FontStyles.Italic,
                OutlineThickness = 0f,
                DropShadow = true,
                ShadowColor = Colors.Black,
                ShadowDepth = 2d,
                ShadowDirection = 315d,
                ShadowBlurRadius = 3d,
            };

            MotionTemplates.Clear();
            // EmissionBox runs from -6 to 6 across and from -9 to 7 down, relative to the origin.
            // DirectionSpread of 360 lets a popup leave in any direction.
            MotionTemplates["FromPlayer"] = new FloatingMessageMotionProps
            {
                VirtualScreenHeight = 100,
                RelativeOrigin = new Point(50, 50),
                EmissionBox = new Rect(-6, -9, 12, 16),
                Direction = 90,
                DirectionSpread = 360,
                RelativeDistance = 0.75 / 4.0 * 100.0,
                Duration = TimeSpan.FromSeconds(2),
            };

            // A zero-height EmissionBox makes a horizontal line from -20 to 20, 10 units below the
            // origin. DirectionSpread of 0 means every popup takes exactly the -90 direction.
            MotionTemplates["BottomVertical"] = new FloatingMessageMotionProps
            {
                VirtualScreenHeight = 100,
                RelativeOrigin = new Point(50, 50),
                EmissionBox = new Rect(-20, 10, 40, 0),
                Direction = -90,
                DirectionSpread = 0,
                RelativeDistance = 20,
                Duration = TimeSpan.FromSeconds(2),
                Dynamics = FloatingMessageDynamics.L2Classic
            };

            // Message keys are game system message ids. An id that appears twice here ends with
            // the last assignment, because the indexer overwrites.
            Messages.Clear();

            // По сути, эти записи заменяются аналогичными записями в конфигурации хрониклов
            // (chronicles[#]/floating_messages.json) при загрузке. Поэтому для этих сообщений здесь отсутствуют
            // параметры оформления и движения,
            // а также нет полезных описаний. В целом указывается, что они учитываются в потоке урона.
            
            Messages[35u] = new FloatingMessageConfigEntry // SYSTEM_MSG_GAVE_DAMAGE_S1
            {
                Category = FloatingMessageCategory.Damage,
                Description = "You hit for {0} damage.",
                TextTemplate = "{0}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    // А это настраивается параметрами, которые переопределяют базовый шаблон.
                    FontSize = 26,
                    Color = Color.FromRgb(245,222,179)
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90, // Параметры движения тоже
                    DirectionSpread = 60,
                    RelativeDistance = 0.75/4.0*100.0,
                    Duration = TimeSpan.FromSeconds(2),
                    Interval = TimeSpan.FromMilliseconds(25)
                }
            };

            Messages[36u] = new FloatingMessageConfigEntry // SYSTEM_MSG_S1_GAVE_YOU_S2_DMG
            {
                Category = FloatingMessageCategory.Damage,
                Description = "{0} hit you for {1} damage.",
                TextTemplate = "{1}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.Red
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 15,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[37u] = new FloatingMessageConfigEntry // SYSTEM_MSG_S1_GAVE_YOU_S2_DMG_S3
            {
                Category = FloatingMessageCategory.Damage,
                Description = "{0} hit you for {1} damage.",
                TextTemplate = "{1}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.Red
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 15,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[296u] = new FloatingMessageConfigEntry // SYSTEM_MSG_DAMAGED_BY_FALLING // Вам был нанесен ущерб в размере %d из-за сваливания.
            {
                Category = FloatingMessageCategory.Damage,
                Description = "You received {0} damage from taking a high fall.",
                TextTemplate = "{0}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.Red
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 15,
                    Duration = TimeSpan.FromSeconds(3)
                }
            };
            Messages[297u] = new FloatingMessageConfigEntry // SYSTEM_MSG_DAMAGED_BY_DROWNING // Вам был нанесен ущерб в размере %d из-за того что вы не могли дышать.
            {
                Category = FloatingMessageCategory.Damage,
                Description = "You received {0} damage because you were unable to breathe.",
                TextTemplate = "{0}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.Red
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 15,
                }
            };

            // With no Description, the text is fixed and uses none of the message's arguments.
            Messages[43u] = new FloatingMessageConfigEntry // SYSTEM_MSG_ATTACK_FAILED // Атака провалилась.
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Miss",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 30,
                    Color = Colors.Violet,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 160,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[139u] = new FloatingMessageConfigEntry // SYSTEM_MSG_IT_HAS_NO_EFFECT_ON_S1_S2 // %s2 не повлиял на %s1.
            {
                Category = FloatingMessageCategory.Combat,
                Description = "{0} was unaffected by {1}.",
                TextTemplate = "No effect",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#FFF080E0")
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 140,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[44u] = new FloatingMessageConfigEntry // SYSTEM_MSG_CRITICAL_HIT // Критический удар!
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Crit!",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 32,
                    Color = Colors.Orange,
                    FontWeight = FontWeights.Bold,
                    FontStyle = FontStyles.Italic
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 160,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(3)
                }
            };

            Messages[1280u] = new FloatingMessageConfigEntry // SYSTEM_MSG_CRITICAL_HIT_MAGIC // Критический магический удар!
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Magic Crit!",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 32,
                    Color = Colors.Orange,
                    FontWeight = FontWeights.Bold,
                    FontStyle = FontStyles.Italic
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 160,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(3)
                }
            };

            Messages[42u] = new FloatingMessageConfigEntry // SYSTEM_MSG_AVOIDED_S1_ATTACK // A_кол-во_HP_было_погашено_сопротивлением_цели
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Evaded",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = Colors.Aquamarine
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = -90,
                    DirectionSpread = 120,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(2)
            }
        };

            Messages[159u] = new FloatingMessageConfigEntry // SYSTEM_MSG_RESISTED_S1_DRAIN // У цели имеется сопротивление к поглощению.
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Resisted",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = Colors.Aquamarine
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = -90,
                    DirectionSpread = 120,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[111u] = new FloatingMessageConfigEntry // SYSTEM_MSG_SHIELD_DEFENCE_SUCCESSFULL // Атака заблокирована щитом.
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Block",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = Colors.PaleGoldenrod
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = -90,
                    DirectionSpread = 120,
                    RelativeDistance = 10,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[1281u] = new FloatingMessageConfigEntry // SYSTEM_MSG_YOUR_EXCELLENT_SHIELD_DEFENSE_WAS_A_SUCCESS // Был блок!
            {
                Category = FloatingMessageCategory.Combat,
                Description = "Your excellent shield defense was a success!",
                TextTemplate = "Block!",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = Colors.Khaki
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = -90,
                    DirectionSpread = 120,
                    RelativeDistance = 10,
                    Duration = TimeSpan.FromSeconds(3)
                }
            };

            Messages[361] = new FloatingMessageConfigEntry // SYSTEM_MSG_OVER_HIT // Вы совершили Over Hit!
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Overhit",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = Colors.SkyBlue,
                    FontWeight = FontWeights.Bold,
                    FontStyle = FontStyles.Oblique,
                    ShadowColor = Color.FromArgb(128, 0, 0, 0),
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 0,
                    DirectionSpread = 90,
                    RelativeDistance = 25,
                    Duration = TimeSpan.FromSeconds(3)
                }
            };

            Messages[1066u] = new FloatingMessageConfigEntry // SYSTEM_MSG_S1_HP_HAS_BEEN_RESTORED // Восстановлено HP %d.
            {
                Category = FloatingMessageCategory.HealRecharge,
                Description = "{0} HPs have been restored.",
                TextTemplate = "+{0}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.LawnGreen
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 0.75 / 4.0 * 100.0,
                    Duration = TimeSpan.FromSeconds(2),
                }
            };

            Messages[1067u] = new FloatingMessageConfigEntry // SYSTEM_MSG_S2_HP_RESTORED_BY_S1 // HP %s2 было восстановлено при помощи %s1.
            {
                Category = FloatingMessageCategory.HealRecharge,
                Description = "{1}’s HP has been restored by {0}.",
                TextTemplate = "+{1}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.LawnGreen
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 0.75 / 4.0 * 100.0,
                    Duration = TimeSpan.FromSeconds(2),
                }
            };

            Messages[1068u] = new FloatingMessageConfigEntry // SYSTEM_MSG_S1_MP_HAS_BEEN_RESTORED // Восстановлено MP %d.
            {
                Category = FloatingMessageCategory.HealRecharge,
                Description = "{0} MPs have been restored.",
                TextTemplate = "+{0}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.DeepSkyBlue
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 0.75 / 4.0 * 100.0,
                    Duration = TimeSpan.FromSeconds(2),
                }
            };

            Messages[1069u] = new FloatingMessageConfigEntry // SYSTEM_MSG_S2_MP_RESTORED_BY_S1 // MP %s2 было восстановлено с помощью %s1.
            {
                Category = FloatingMessageCategory.HealRecharge,
                Description = "{1}’s MP has been restored by {0}.",
                TextTemplate = "+{1}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.DeepSkyBlue
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 0.75 / 4.0 * 100.0,
                    Duration = TimeSpan.FromSeconds(2),
                }
            };

            Messages[970u] = new FloatingMessageConfigEntry // SYSTEM_MSG_S2_MP_HAS_BEEN_DRAINED_BY_S1 // От %s1 было поглощено %d пунктов MP.
            {
                Category = FloatingMessageCategory.Damage,
                Description = "{1}'s MP has been drained by {0}",
                TextTemplate = "-{1}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.MediumSlateBlue
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 0.75 / 4.0 * 100.0,
                    Duration = TimeSpan.FromSeconds(2),
                }
            };

            Messages[158u] = new FloatingMessageConfigEntry // SYSTEM_MSG_LAST_ATTACK_FAILED // Последняя атака не прошла.
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Attack Failed",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#FFA08A80")
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 100,
                    RelativeDistance = 10,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };
            Messages[27u] = new FloatingMessageConfigEntry // The casting has been interrupted.
            {
                Category = FloatingMessageCategory.Combat,
                TextTemplate = "Interrupted",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#FFFA113D")
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 100,
                    RelativeDistance = 10,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            // No Category is set here or on 889, so these entries keep the enum's default value,
            // and InitFactories passes that value through FilterCategory.
            Messages[612u] = new FloatingMessageConfigEntry
            {
                TextTemplate = "Spoiled!",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 32,
                    Color = Colors.Gold,
                    FontWeight = FontWeights.Bold,
                    FontStyle = FontStyles.Italic,
                    GradientFill = new GradientBrushProps
                    {
                        Start = new Point(0, 0),
                        End = new Point(0.01, 1),
                        // Desert 1
                        Colors = new[]
                        {
                            Colors.LightYellow,
                            Colors.Gold,
                            Colors.DarkOrange
                        },
                        Stops = new[] { 0.0, 0.5, 0.9531250000000 }
                    }
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 120,
                    RelativeDistance = 25,
                    Duration = TimeSpan.FromSeconds(4)
                }
            };

            Messages[889u] = new FloatingMessageConfigEntry // SYSTEM_MSG_THE_SEED_HAS_BEEN_SOWN // Семя было успешно посеяно.
            {
                Description = "The seed was successfully sown.",
                TextTemplate = "Sown!",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Style = new TextRenderingProps
                {
                    FontSize = 32,
                    Color = Colors.Gold,
                    FontWeight = FontWeights.Bold,
                    FontStyle = FontStyles.Italic,
                    GradientFill = new GradientBrushProps
                    {
                        Start = new Point(0, 0),
                        End = new Point(0.01, 1),
                        // Desert 1
                        Colors = new[]
                        {
                            Colors.LightYellow,
                            Colors.Gold,
                            Colors.DarkOrange
                        },
                        Stops = new[] { 0.0, 0.5, 0.9531250000000 }
                    }
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 120,
                    RelativeDistance = 25,
                    Duration = TimeSpan.FromSeconds(4)
                }
            };

            // Only Interval and Delay are set here. The movement comes from the BottomVertical
            // template, and Delay holds this popup back half a second.
            Messages[95u] = new FloatingMessageConfigEntry // SYSTEM_MSG_EARNED_S1_ADENA_AND_S2_EXP // Получено %d останки опыта и %d SP.
            {
                Category = FloatingMessageCategory.Acquisitions,
                Description = "You have earned {0} experience and {1} SP.",
                MotionTemplate = "BottomVertical",
                TextTemplate = "Exp +{0}",
                StyleTemplate = "Default",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    FontWeight = FontWeights.Normal,
                    Color = Colors.LightGreen,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Interval = TimeSpan.FromMilliseconds(200),
                    Delay = TimeSpan.FromSeconds(0.5),
                }
            };
            Messages[28u] = new FloatingMessageConfigEntry // SYSTEM_MSG_YOU_PICKED_UP_, S1_ADENA // Получена %1s аден.
            {
                Category = FloatingMessageCategory.Acquisitions,
                Description = "You have obtained {0} adena.",
                MotionTemplate = "BottomVertical",
                TextTemplate = "{0} adena",
                StyleTemplate = "Default",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    FontWeight = FontWeights.Normal,
                    Color = Colors.Khaki,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Interval = TimeSpan.FromMilliseconds(200),
                }
            };
            // The template puts the count first, then the item, which is the reverse of the
            // argument order. That is why {1} comes before {0}.
            Messages[29u] = new FloatingMessageConfigEntry // SYSTEM_MSG_YOU_HAVE_ACQUIRED_S1_S2 // Вы получили %s2 %s1.
            {
                Category = FloatingMessageCategory.Acquisitions,
                Description = "You have obtained {1} {0}.",
                MotionTemplate = "BottomVertical",
                TextTemplate = "{1}⨯ {0}",
                StyleTemplate = "Default",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    FontWeight = FontWeights.Normal,
                    Color = Colors.Tan,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Interval = TimeSpan.FromMilliseconds(200),
                }
            };
            Messages[30u] = new FloatingMessageConfigEntry // SYSTEM_MSG_YOU_HAVE_OBTAINED_S1 // You have obtained $s1.
            {
                Category = FloatingMessageCategory.Acquisitions,
                Description = "You have obtained {0}.",
                MotionTemplate = "BottomVertical",
                TextTemplate = "{0}",
                StyleTemplate = "Default",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    FontWeight = FontWeights.Normal,
                    Color = Colors.Tan,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Interval = TimeSpan.FromMilliseconds(200),
                }
            };

            // Квестовый лут
            Messages[52u] = new FloatingMessageConfigEntry // SYSTEM_MSG_YOU_OBTAINED_S1_ADENA // You have earned $s1 adena.
            {
                Category = FloatingMessageCategory.Acquisitions,
                Description = "[Quest] Earned {0} adena.",
                MotionTemplate = "BottomVertical",
                TextTemplate = "{0} adena",
                StyleTemplate = "Default",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    FontWeight = FontWeights.Normal,
                    Color = Colors.Khaki,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Duration = TimeSpan.FromSeconds(4),
                    Interval = TimeSpan.FromMilliseconds(200),
                }
            };
            Messages[53u] = new FloatingMessageConfigEntry // SYSTEM_MSG_YOU_HAVE_EARNED_S2_OF_S1 // You have earned $s2 $s1(s).
            {
                Category = FloatingMessageCategory.Acquisitions,
                Description = "[Quest] Earned {1} {0}(s).",
                MotionTemplate = "BottomVertical",
                TextTemplate = "{1} {0}",
                StyleTemplate = "Default",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    FontWeight = FontWeights.Normal,
                    Color = Colors.Silver,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Interval = TimeSpan.FromMilliseconds(300),
                }
            };
            Messages[54u] = new FloatingMessageConfigEntry // SYSTEM_MSG_YOU_HAVE_EARNED_S1 // You have earned $s1.
            {
                Category = FloatingMessageCategory.Acquisitions,
                Description = "[Quest] Earned {0}.",
                MotionTemplate = "BottomVertical",
                TextTemplate = "{0}",
                StyleTemplate = "Default",
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    FontWeight = FontWeights.Normal,
                    Color = Colors.Silver,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Interval = TimeSpan.FromMilliseconds(300),
                }
            };

            Messages[1015u] = new FloatingMessageConfigEntry // SYSTEM_MSG_PET_HIT_FOR_S1_DAMAGE // The pet gave $s1 damage.
            {
                Category = FloatingMessageCategory.PetSummon,
                Description = "The pet gave damage of {0}.",
                TextTemplate = "{0}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Opacity = 0.75,
                Style = new TextRenderingProps
                {
                    FontSize = 24,
                    Color = Colors.Cornsilk
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 60,
                    RelativeDistance = 0.75 / 4.0 * 100.0,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[1016u] = new FloatingMessageConfigEntry // SYSTEM_MSG_C1_RECEIVED_DAMAGE_OF_S3_BY_C2 // $c1 received damage of $s3 caused by $c2.
            {
                Category = FloatingMessageCategory.PetSummon,
                Description = "The pet received damage of {1} caused by {0}.",
                TextTemplate = "{1}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Opacity = 0.75,
                Style = new TextRenderingProps
                {
                    FontSize = 24,
                    Color = Colors.Tomato
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 15,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };

            Messages[1017u] = new FloatingMessageConfigEntry // SYSTEM_MSG_PET_CRITICAL_HIT // Pet's critical hit!
            {
                Category = FloatingMessageCategory.PetSummon,
                Description = "Pet's critical hit!",
                TextTemplate = "Crit!",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Opacity = 0.75,
                Style = new TextRenderingProps
                {
                    FontSize = 28,
                    Color = Colors.Orange,
                    FontWeight = FontWeights.Bold,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 160,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(3)
                }
            };
            Messages[1026u] = new FloatingMessageConfigEntry // SYSTEM_MSG_SUMMON_HIT_FOR_S1_DAMAGE // The summoned monster gave $s1 damage.
            {
                Category = FloatingMessageCategory.PetSummon,
                Description = "The summoned monster gave damage of {0}.",
                TextTemplate = "{0}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Opacity = 0.75,
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.Cornsilk
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 60,
                    RelativeDistance = 0.75 / 4.0 * 100.0,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };
            Messages[1027u] = new FloatingMessageConfigEntry // SYSTEM_MSG_C1_RECEIVED_DAMAGE_OF_S3_BY_C2 // $c1 received damage of $s3 caused by $c2.
            {
                Category = FloatingMessageCategory.PetSummon,
                Description = "The summoned monster received damage of {1} caused by {0}.",
                TextTemplate = "{1}",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Opacity = 0.75,
                Style = new TextRenderingProps
                {
                    FontSize = 26,
                    Color = Colors.Tomato
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 270,
                    DirectionSpread = 60,
                    RelativeDistance = 15,
                    Duration = TimeSpan.FromSeconds(2)
                }
            };
            Messages[1028u] = new FloatingMessageConfigEntry // SYSTEM_MSG_Petsummoned_CRITICAL_HIT // Summoned monster's critical hit!
            {
                Category = FloatingMessageCategory.PetSummon,
                Description = "Summoned monster's critical hit!",
                TextTemplate = "Crit!",
                StyleTemplate = "Default",
                MotionTemplate = "FromPlayer",
                Opacity = 0.75,
                Style = new TextRenderingProps
                {
                    FontSize = 30,
                    Color = Colors.Orange,
                    FontWeight = FontWeights.Bold,
                },
                Motion = new FloatingMessageMotionProps
                {
                    Direction = 90,
                    DirectionSpread = 160,
                    RelativeDistance = 0.75 / 4.0 * 50.0,
                    Duration = TimeSpan.FromSeconds(3)
                }
            };
        }

        /// <summary>
        /// Builds one factory per enabled message and adds it under the message id. The caller's
        /// dictionary must not already hold any of these ids, because Add throws on a duplicate
        /// key.
        /// </summary>
        public void InitFactories(IDictionary<uint, FloatingMessageFactory> factories)
        {
            // One Random is shared by all factories. Instances made back to back on .NET Framework
            // can get the same time-based seed and would produce identical sequences.
            Random rnd = new Random();
            foreach (var e in Messages)
            {
                // Disabled entries get no factory, so the message shows no popup. A disabled quest
                // loot id is simply left out of the group below.
                if (!e.Value.Enabled) continue;
                FloatingMessageFactory factory = new FloatingMessageFactory
                {
                    TextTemplate = e.Value.TextTemplate,
                    Opacity = e.Value.Opacity ?? 1,
                    Category = FilterCategory(e.Value.Category),
                    Rnd = rnd,
                };
                // TryGetValue throws when StyleTemplate or MotionTemplate is null, so every entry
                // must name both. A name that matches no template is skipped silently, and only
                // the entry's own values are applied.
                if (StyleTemplates.TryGetValue(e.Value.StyleTemplate, out var textProps))
                    factory.Apply(textProps);
                if (MotionTemplates.TryGetValue(e.Value.MotionTemplate, out var motionProps))
                    factory.Apply(motionProps);
                // The entry's own Motion and Style go on after the templates, so their set fields
                // come last. The motion and text settings touch separate parts of the factory, so
                // their relative order does not matter.
                factory.Apply(e.Value.Motion);
                factory.Apply(e.Value.Style);
                // Grouping runs only after every factory exists, because it looks each id up in
                // the dictionary.
                factories.Add(e.Key, factory);
            }
            // Ids 52, 53 and 54 share one group state, so the quest loot popups are handled as a
            // single group.
            GroupMessages(factories, 52u, 53u, 54u);
        }

        /// <summary>
        /// Any category outside the five known ones becomes Unknown. This also covers undefined
        /// numbers read from a config file and the default value of entries with no Category.
        /// </summary>
        private FloatingMessageCategory FilterCategory(FloatingMessageCategory cat)
        {
            if (cat == FloatingMessageCategory.Damage
                || cat == FloatingMessageCategory.Combat
                || cat == FloatingMessageCategory.HealRecharge
                || cat == FloatingMessageCategory.Acquisitions
                || cat == FloatingMessageCategory.PetSummon)
                return cat;
            return FloatingMessageCategory.Unknown;
        }

        /// <summary>
        /// Creates a single state object and attaches it to every listed id that has a factory. Ids
        /// with no factory are skipped, and nothing happens when none of them exist.
        /// </summary>
        private void GroupMessages(IDictionary<uint, FloatingMessageFactory> factories, params uint[] ids)
        {
            FloatingMessageGroupState state = new FloatingMessageGroupState();
            foreach (var id in ids)
            {
                if (factories.TryGetValue(id, out var factory))
                    factory.AttachToGroup(state);
            }
        }
    }
}
