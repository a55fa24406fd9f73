/*
 * Turns a dive number into words, in English or Spanish and in long or short form. The four public
 * methods differ only in the word set they pass to Describe. Describe strips whitespace,
 * upper-cases the number and splits off the trailing position letter. It then decodes the digits
 * by group and joins the parts with spaces, using Count to write half turns as whole and half
 * numbers.
 */
namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Describes a dive from its dive number: the group digit (1 forward, 2 back, 3 reverse,
    /// 4 inward, 5 twisting, 6 armstand), then for groups 1-4 the flying digit and the number of
    /// half somersaults, for twisting dives the direction, half somersaults and half twists, for
    /// armstand dives the direction, half somersaults and any half twists, and last the position
    /// letter (A straight, B pike, C tuck, D free). "105B" is a forward 2 1/2 somersaults pike.
    /// A number that does not follow these rules gives an empty string.
    /// </summary>
    internal static class DiveDescription {
        private sealed class Words {
            public string[] Directions;
            public string Armstand;
            public string Flying;
            public string Dive;
            public string Somersault;
            public string Somersaults;
            public string Twist;
            public string Twists;
            public string[] Positions;
        }

        private static readonly Words EnglishLong = new Words {
            Directions = new[] { "", "Forward", "Back", "Reverse", "Inward" }, Armstand = "Armstand", Flying = "Flying", Dive = "Dive",
            Somersault = "Somersault", Somersaults = "Somersaults", Twist = "Twist", Twists = "Twists", Positions = new[] { "Straight", "Pike", "Tuck", "Free" }
        };

        private static readonly Words EnglishShort = new Words {
            Directions = new[] { "", "Fwd", "Back", "Rev", "Inw" }, Armstand = "Arm", Flying = "Fly", Dive = "Dive",
            Somersault = "Som", Somersaults = "Som", Twist = "Tw", Twists = "Tw", Positions = new[] { "Str", "Pk", "Tk", "Fr" }
        };

        private static readonly Words SpanishLong = new Words {
            Directions = new[] { "", "Adelante", "Atrás", "Inverso", "Adentro" }, Armstand = "Equilibrio", Flying = "Lanzado", Dive = "Salto",
            Somersault = "Mortal", Somersaults = "Mortales", Twist = "Tirabuzón", Twists = "Tirabuzones", Positions = new[] { "Recto", "Carpa", "Agrupado", "Libre" }
        };

        private static readonly Words SpanishShort = new Words {
            Directions = new[] { "", "Ad", "At", "Inv", "Adn" }, Armstand = "Eq", Flying = "Lanz", Dive = "Salto",
            Somersault = "Mort", Somersaults = "Mort", Twist = "Tir", Twists = "Tir", Positions = new[] { "Rec", "Carp", "Agr", "Lib" }
        };

        public static string LongDescription(string diveNumber) {
            return Describe(diveNumber, EnglishLong);
        }

        public static string ShortDescription(string diveNumber) {
            return Describe(diveNumber, EnglishShort);
        }

        public static string LongDescription_ES(string diveNumber) {
            return Describe(diveNumber, SpanishLong);
        }

        public static string ShortDescription_ES(string diveNumber) {
            return Describe(diveNumber, SpanishShort);
        }

        private static string Describe(string diveNumber, Words words) {
            // Whitespace anywhere is removed and the letter upper-cased, so " 5132 d " becomes
            // "5132D"; null becomes empty.
            var dive = new string((diveNumber ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
            // Only three or four digits plus one letter can be valid.
            if (dive.Length < 4 || dive.Length > 5) {
                return string.Empty;
            }

            // The letters A-D become 0-3, the index into Positions. Any other character falls
            // outside 0-3 and is rejected below.
            int position = dive[dive.Length - 1] - 'A';
            var digits = dive.Substring(0, dive.Length - 1);
            if (position < 0 || position > 3 || !digits.All(char.IsDigit)) {
                return string.Empty;
            }

            int group = digits[0] - '0';
            var parts = new List<string>();
            int halfSomersaults;
            int halfTwists = 0;
            // Groups 1-4 need exactly three digits, with a flying digit of 0 or 1. "105B" gives
            // "Forward", then 5 half somersaults as "2 1/2 Somersaults", then "Pike".
            if (group >= 1 && group <= 4 && digits.Length == 3 && digits[1] <= '1') {
                if (digits[1] == '1') {
                    parts.Add(words.Flying);
                }

                parts.Add(words.Directions[group]);
                halfSomersaults = digits[2] - '0';
            }
            else if ((group == 5 && digits.Length == 4) || group == 6) {
                int direction = digits[1] - '0';
                // The direction digit indexes Directions, whose entry 0 is blank, so only 1-4 are
                // accepted.
                if (direction < 1 || direction > 4) {
                    return string.Empty;
                }

                if (group == 6) {
                    parts.Add(words.Armstand);
                }

                parts.Add(words.Directions[direction]);
                halfSomersaults = digits[2] - '0';
                halfTwists = digits.Length == 4 ? digits[3] - '0' : 0;
                // A twisting dive with no twist is rejected; an armstand dive may have none.
                // "612B" gives "Armstand Forward 1 Somersault Pike".
                if (group == 5 && halfTwists == 0) {
                    return string.Empty;
                }
            }
            else {
                return string.Empty;
            }

            // Zero half somersaults is rejected in every group.
            if (halfSomersaults == 0) {
                return string.Empty;
            }

            // A single half somersault reads as the plain dive word, so "101A" gives "Forward Dive
            // Straight".
            parts.Add(halfSomersaults == 1 ? words.Dive : Count(halfSomersaults, words.Somersault, words.Somersaults));
            if (halfTwists > 0) {
                parts.Add(Count(halfTwists, words.Twist, words.Twists));
            }

            parts.Add(words.Positions[position]);
            return string.Join(" ", parts);
        }

        /// <summary>
        /// Half turns as whole and half: 1 gives "1/2 Twist", 2 "1 Twist", 3 "1 1/2 Twists".
        /// </summary>
        private static string Count(int halves, string one, string many) {
            // Integer halving splits the count. For example, 5 gives whole 2 and odd, so "2 1/2
            // Somersaults", while 4 gives "2 Somersaults".
            var whole = halves / 2;
            if (halves % 2 == 0) {
                return $"{whole} {(whole == 1 ? one : many)}";
            }

            return whole == 0 ? $"1/2 {one}" : $"{whole} 1/2 {many}";
        }
    }
}
