/*
 * Serves a fixed table of strings by number, each kept as a slice of UTF-8 bytes in one shared
 * byte array and turned into a string only when first asked for. Every accessor reads its own slot
 * in a shared string array and, only while that slot is still null, calls Decode with the same
 * slot number plus a byte offset and a byte length. Decode converts that slice, stores the result
 * in the slot and returns it, so later calls return the stored string without reading the bytes
 * again. Both static arrays are shared state that must be assigned before the first accessor runs.
 * The slices lie end to end: each offset equals the previous offset plus the previous length, from
 * byte 0 up to byte 8127.
 */
using System.Text;

namespace j
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    internal partial class ll
    {
        /// <summary>
        /// Converts bytes offset through offset + length - 1 of data into a string, records it in
        /// cache[index], and returns that same reference. It checks no ranges itself.
        /// Encoding.GetString throws ArgumentNullException when data is null and
        /// ArgumentOutOfRangeException when offset or length is negative or offset + length runs
        /// past data.Length. In those cases the slot stays null, so the next call to the accessor
        /// tries the decode again. The length counts bytes, not characters, so a slice holding
        /// multibyte characters yields a shorter string.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            // Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead of throwing. A
            // slice that cuts a multibyte character in half therefore decodes without error but
            // ends or begins with a replacement character. Each range must start and end on
            // character boundaries for the text to come back intact.
            string text = global::System.Text.Encoding.UTF8.GetString(ll.data, offset, length);
            // The store must happen before the return so that the accessor's null-coalescing test
            // succeeds on every later call. If cache is null this line throws
            // NullReferenceException after the decode has already run, and an index at or above
            // cache.Length throws IndexOutOfRangeException. Two threads that both find the slot
            // null each decode and write, and the slot ends up holding one of two strings with
            // equal content.
            ll.cache[index] = text;
            return text;
        }

        /// <summary>
        /// Every accessor follows this shape. On the first call cache[0] is null, so Decode(0, 0,
        /// 13) reads bytes 0 to 12, stores the text in cache[0] and returns it. From the second
        /// call on, the left side of ?? is non-null and the bytes are not read again. The first
        /// argument to Decode must equal the slot tested on the left. If the two differ, the tested
        /// slot never fills, every call decodes again, and another accessor's slot is overwritten.
        /// </summary>
        public static string 겅() { return ll.cache[0] ?? ll.Decode(0, 0, 13); }
        /// <summary>
        /// The offset continues where the previous slice ended: 0 + 13 = 13. This three-byte slice
        /// covers bytes 13 to 15, so the next entry starts at 16.
        /// </summary>
        public static string 걼() { return ll.cache[1] ?? ll.Decode(1, 13, 3); }
        public static string 걤() { return ll.cache[2] ?? ll.Decode(2, 16, 10); }
        /// <summary>
        /// This slice covers bytes 26 to 59, since 16 + 10 = 26 and 26 + 34 = 60, the offset of the
        /// next entry.
        /// </summary>
        public static string 겱() { return ll.cache[3] ?? ll.Decode(3, 26, 34); }
        public static string 걩() { return ll.cache[4] ?? ll.Decode(4, 60, 43); }
        /// <summary>
        /// This is a long slice of 172 bytes covering bytes 103 to 274. Because the next offset is
        /// 103 + 172 = 275, lengthening this entry would overlap every later slice unless all
        /// following offsets move by the same amount.
        /// </summary>
        public static string 걺() { return ll.cache[5] ?? ll.Decode(5, 103, 172); }
        public static string 겹() { return ll.cache[6] ?? ll.Decode(6, 275, 12); }
        public static string 걉() { return ll.cache[7] ?? ll.Decode(7, 287, 9); }
        public static string 겇() { return ll.cache[8] ?? ll.Decode(8, 296, 5); }
        public static string 건() { return ll.cache[9] ?? ll.Decode(9, 301, 11); }
        public static string 겛() { return ll.cache[10] ?? ll.Decode(10, 312, 4); }
        public static string 겕() { return ll.cache[11] ?? ll.Decode(11, 316, 9); }
        public static string 걳() { return ll.cache[12] ?? ll.Decode(12, 325, 22); }
        /// <summary>
        /// This single-byte slice at offset 347 decodes to exactly one character: the character
        /// itself when the byte is below 0x80, and U+FFFD otherwise.
        /// </summary>
        public static string 겋() { return ll.cache[13] ?? ll.Decode(13, 347, 1); }
        public static string 걢() { return ll.cache[14] ?? ll.Decode(14, 348, 16); }
        public static string 겍() { return ll.cache[15] ?? ll.Decode(15, 364, 17); }
        public static string 겨() { return ll.cache[16] ?? ll.Decode(16, 381, 6); }
        public static string 걬() { return ll.cache[17] ?? ll.Decode(17, 387, 6); }
        public static string 걮() { return ll.cache[18] ?? ll.Decode(18, 393, 20); }
        public static string 겵() { return ll.cache[19] ?? ll.Decode(19, 413, 8); }
        public static string 걥() { return ll.cache[20] ?? ll.Decode(20, 421, 17); }
        public static string 갾() { return ll.cache[21] ?? ll.Decode(21, 438, 23); }
        public static string 걎() { return ll.cache[22] ?? ll.Decode(22, 461, 9); }
        public static string 걌() { return ll.cache[23] ?? ll.Decode(23, 470, 17); }
        public static string 겺() { return ll.cache[24] ?? ll.Decode(24, 487, 7); }
        /// <summary>
        /// This is another single-byte slice, at offset 494; the next entry starts at 495.
        /// </summary>
        public static string 걪() { return ll.cache[25] ?? ll.Decode(25, 494, 1); }
        public static string 걭() { return ll.cache[26] ?? ll.Decode(26, 495, 10); }
        public static string 걹() { return ll.cache[27] ?? ll.Decode(27, 505, 4); }
        public static string 겂() { return ll.cache[28] ?? ll.Decode(28, 509, 11); }
        public static string 게() { return ll.cache[29] ?? ll.Decode(29, 520, 18); }
        public static string 걵() { return ll.cache[30] ?? ll.Decode(30, 538, 13); }
        public static string 겲() { return ll.cache[31] ?? ll.Decode(31, 551, 12); }
        public static string 걾() { return ll.cache[32] ?? ll.Decode(32, 563, 13); }
        public static string 걡() { return ll.cache[33] ?? ll.Decode(33, 576, 10); }
        public static string 걯() { return ll.cache[34] ?? ll.Decode(34, 586, 13); }
        public static string 겚() { return ll.cache[35] ?? ll.Decode(35, 599, 15); }
        public static string 겥() { return ll.cache[36] ?? ll.Decode(36, 614, 8); }
        public static string 겗() { return ll.cache[37] ?? ll.Decode(37, 622, 7); }
        public static string 겊() { return ll.cache[38] ?? ll.Decode(38, 629, 10); }
        /// <summary>
        /// This slice covers bytes 639 to 679 (639 + 41 = 680), and the next entry begins at 680.
        /// </summary>
        public static string 걕() { return ll.cache[39] ?? ll.Decode(39, 639, 41); }
        public static string 걫() { return ll.cache[40] ?? ll.Decode(40, 680, 13); }
        public static string 겦() { return ll.cache[41] ?? ll.Decode(41, 693, 5); }
        /// <summary>
        /// This entry has length zero. GetString returns an empty string for a count of zero, and
        /// that value is non-null, so after the first call the slot holds it and Decode is not
        /// called again. Its offset, 698, takes up no bytes.
        /// </summary>
        public static string 걁() { return ll.cache[42] ?? ll.Decode(42, 698, 0); }
        /// <summary>
        /// This entry starts at 698, the same offset as the one above, because that entry has
        /// length zero. The two ranges do not overlap: this one covers bytes 698 to 704.
        /// </summary>
        public static string 견() { return ll.cache[43] ?? ll.Decode(43, 698, 7); }
        public static string 걒() { return ll.cache[44] ?? ll.Decode(44, 705, 3); }
        public static string 걔() { return ll.cache[45] ?? ll.Decode(45, 708, 31); }
        public static string 걑() { return ll.cache[46] ?? ll.Decode(46, 739, 10); }
        public static string 겖() { return ll.cache[47] ?? ll.Decode(47, 749, 11); }
        /// <summary>
        /// This slice of 153 bytes covers bytes 760 to 912; the following entry starts at 760 + 153
        /// = 913.
        /// </summary>
        public static string 걿() { return ll.cache[48] ?? ll.Decode(48, 760, 153); }
        public static string 걷() { return ll.cache[49] ?? ll.Decode(49, 913, 10); }
        public static string 걓() { return ll.cache[50] ?? ll.Decode(50, 923, 11); }
        public static string 걻() { return ll.cache[51] ?? ll.Decode(51, 934, 15); }
        public static string 겈() { return ll.cache[52] ?? ll.Decode(52, 949, 16); }
        public static string 걇() { return ll.cache[53] ?? ll.Decode(53, 965, 10); }
        public static string 검() { return ll.cache[54] ?? ll.Decode(54, 975, 11); }
        public static string 걋() { return ll.cache[55] ?? ll.Decode(55, 986, 15); }
        public static string 겫() { return ll.cache[56] ?? ll.Decode(56, 1001, 16); }
        public static string 걠() { return ll.cache[57] ?? ll.Decode(57, 1017, 11); }
        public static string 걧() { return ll.cache[58] ?? ll.Decode(58, 1028, 4); }
        public static string 것() { return ll.cache[59] ?? ll.Decode(59, 1032, 4); }
        public static string 겳() { return ll.cache[60] ?? ll.Decode(60, 1036, 12); }
        public static string 겶() { return ll.cache[61] ?? ll.Decode(61, 1048, 13); }
        public static string 겠() { return ll.cache[62] ?? ll.Decode(62, 1061, 13); }
        public static string 겓() { return ll.cache[63] ?? ll.Decode(63, 1074, 12); }
        public static string 겢() { return ll.cache[64] ?? ll.Decode(64, 1086, 14); }
        public static string 걽() { return ll.cache[65] ?? ll.Decode(65, 1100, 14); }
        public static string 걍() { return ll.cache[66] ?? ll.Decode(66, 1114, 16); }
        public static string 걆() { return ll.cache[67] ?? ll.Decode(67, 1130, 7); }
        public static string 겉() { return ll.cache[68] ?? ll.Decode(68, 1137, 5); }
        public static string 겮() { return ll.cache[69] ?? ll.Decode(69, 1142, 12); }
        public static string 걶() { return ll.cache[70] ?? ll.Decode(70, 1154, 9); }
        public static string 걚() { return ll.cache[71] ?? ll.Decode(71, 1163, 6); }
        public static string 걲() { return ll.cache[72] ?? ll.Decode(72, 1169, 22); }
        public static string 겝() { return ll.cache[73] ?? ll.Decode(73, 1191, 3); }
        public static string 걀() { return ll.cache[74] ?? ll.Decode(74, 1194, 8); }
        public static string 걈() { return ll.cache[75] ?? ll.Decode(75, 1202, 8); }
        public static string 걖() { return ll.cache[76] ?? ll.Decode(76, 1210, 8); }
        public static string 걗() { return ll.cache[77] ?? ll.Decode(77, 1218, 7); }
        /// <summary>
        /// From here to index 85, each slice is one or two bytes long, covering bytes 1225 to 1234
        /// in order: lengths 1, 1, 2, 2, 1, 1, 1, 1. The next long entry then starts at 1235.
        /// </summary>
        public static string 겭() { return ll.cache[78] ?? ll.Decode(78, 1225, 1); }
        public static string 갽() { return ll.cache[79] ?? ll.Decode(79, 1226, 1); }
        public static string 겎() { return ll.cache[80] ?? ll.Decode(80, 1227, 2); }
        public static string 겁() { return ll.cache[81] ?? ll.Decode(81, 1229, 2); }
        public static string 겏() { return ll.cache[82] ?? ll.Decode(82, 1231, 1); }
        public static string 겤() { return ll.cache[83] ?? ll.Decode(83, 1232, 1); }
        public static string 걦() { return ll.cache[84] ?? ll.Decode(84, 1233, 1); }
        public static string 격() { return ll.cache[85] ?? ll.Decode(85, 1234, 1); }
        public static string 걛() { return ll.cache[86] ?? ll.Decode(86, 1235, 14); }
        public static string 걅() { return ll.cache[87] ?? ll.Decode(87, 1249, 18); }
        public static string 겑() { return ll.cache[88] ?? ll.Decode(88, 1267, 18); }
        public static string 갿() { return ll.cache[89] ?? ll.Decode(89, 1285, 4); }
        public static string 걐() { return ll.cache[90] ?? ll.Decode(90, 1289, 4); }
        public static string 겟() { return ll.cache[91] ?? ll.Decode(91, 1293, 10); }
        public static string 겼() { return ll.cache[92] ?? ll.Decode(92, 1303, 6); }
        public static string 걣() { return ll.cache[93] ?? ll.Decode(93, 1309, 23); }
        public static string 걂() { return ll.cache[94] ?? ll.Decode(94, 1332, 13); }
        public static string 겧() { return ll.cache[95] ?? ll.Decode(95, 1345, 17); }
        /// <summary>
        /// This slice covers bytes 1362 to 1542 (1362 + 181 = 1543).
        /// </summary>
        public static string 겸() { return ll.cache[96] ?? ll.Decode(96, 1362, 181); }
        public static string 겴() { return ll.cache[97] ?? ll.Decode(97, 1543, 32); }
        public static string 겷() { return ll.cache[98] ?? ll.Decode(98, 1575, 18); }
        public static string 겄() { return ll.cache[99] ?? ll.Decode(99, 1593, 34); }
        public static string 걱() { return ll.cache[100] ?? ll.Decode(100, 1627, 39); }
        public static string 걙() { return ll.cache[101] ?? ll.Decode(101, 1666, 39); }
        public static string 겘() { return ll.cache[102] ?? ll.Decode(102, 1705, 25); }
        /// <summary>
        /// This slice of 187 bytes covers bytes 1730 to 1916, and the next entry starts at 1917.
        /// </summary>
        public static string 걟() { return ll.cache[103] ?? ll.Decode(103, 1730, 187); }
        public static string 걘() { return ll.cache[104] ?? ll.Decode(104, 1917, 33); }
        public static string 겞() { return ll.cache[105] ?? ll.Decode(105, 1950, 41); }
        public static string 겡() { return ll.cache[106] ?? ll.Decode(106, 1991, 31); }
        public static string 걸() { return ll.cache[107] ?? ll.Decode(107, 2022, 33); }
        public static string 걜() { return ll.cache[108] ?? ll.Decode(108, 2055, 38); }
        public static string 걊() { return ll.cache[109] ?? ll.Decode(109, 2093, 38); }
        public static string 결() { return ll.cache[110] ?? ll.Decode(110, 2131, 3); }
        public static string 겔() { return ll.cache[111] ?? ll.Decode(111, 2134, 14); }
        public static string 걏() { return ll.cache[112] ?? ll.Decode(112, 2148, 24); }
        public static string 겆() { return ll.cache[113] ?? ll.Decode(113, 2172, 3); }
        public static string 겻() { return ll.cache[114] ?? ll.Decode(114, 2175, 16); }
        public static string 걝() { return ll.cache[115] ?? ll.Decode(115, 2191, 21); }
        public static string 걃() { return ll.cache[116] ?? ll.Decode(116, 2212, 7); }
        public static string 겜() { return ll.cache[117] ?? ll.Decode(117, 2219, 14); }
        public static string 겪() { return ll.cache[118] ?? ll.Decode(118, 2233, 6); }
        public static string 겯() { return ll.cache[119] ?? ll.Decode(119, 2239, 16); }
        public static string 겐() { return ll.cache[120] ?? ll.Decode(120, 2255, 21); }
        public static string 겙() { return ll.cache[121] ?? ll.Decode(121, 2276, 5); }
        public static string 거() { return ll.cache[122] ?? ll.Decode(122, 2281, 7); }
        public static string 걞() { return ll.cache[123] ?? ll.Decode(123, 2288, 7); }
        /// <summary>
        /// This slice covers bytes 2295 to 2469, since 2295 + 175 = 2470.
        /// </summary>
        public static string 겣() { return ll.cache[124] ?? ll.Decode(124, 2295, 175); }
        public static string 걄() { return ll.cache[125] ?? ll.Decode(125, 2470, 35); }
        public static string 걨() { return ll.cache[126] ?? ll.Decode(126, 2505, 4); }
        public static string 겒() { return ll.cache[127] ?? ll.Decode(127, 2509, 11); }
        /// <summary>
        /// Slot 128 follows slot 127 without a gap in either numbering: the previous slice ends at
        /// 2509 + 11 = 2520, where this one begins. Slot numbers and byte ranges keep rising
        /// together through slot 352.
        /// </summary>
        public static string 걼겅() { return ll.cache[128] ?? ll.Decode(128, 2520, 12); }
        public static string 걼걼() { return ll.cache[129] ?? ll.Decode(129, 2532, 27); }
        public static string 걼걤() { return ll.cache[130] ?? ll.Decode(130, 2559, 17); }
        public static string 걼겱() { return ll.cache[131] ?? ll.Decode(131, 2576, 20); }
        public static string 걼걩() { return ll.cache[132] ?? ll.Decode(132, 2596, 21); }
        public static string 걼걺() { return ll.cache[133] ?? ll.Decode(133, 2617, 12); }
        public static string 걼겹() { return ll.cache[134] ?? ll.Decode(134, 2629, 14); }
        public static string 걼걉() { return ll.cache[135] ?? ll.Decode(135, 2643, 19); }
        public static string 걼겇() { return ll.cache[136] ?? ll.Decode(136, 2662, 22); }
        public static string 걼건() { return ll.cache[137] ?? ll.Decode(137, 2684, 13); }
        public static string 걼겛() { return ll.cache[138] ?? ll.Decode(138, 2697, 17); }
        public static string 걼겕() { return ll.cache[139] ?? ll.Decode(139, 2714, 13); }
        public static string 걼걳() { return ll.cache[140] ?? ll.Decode(140, 2727, 15); }
        public static string 걼겋() { return ll.cache[141] ?? ll.Decode(141, 2742, 4); }
        public static string 걼걢() { return ll.cache[142] ?? ll.Decode(142, 2746, 6); }
        public static string 걼겍() { return ll.cache[143] ?? ll.Decode(143, 2752, 7); }
        public static string 걼겨() { return ll.cache[144] ?? ll.Decode(144, 2759, 7); }
        public static string 걼걬() { return ll.cache[145] ?? ll.Decode(145, 2766, 8); }
        public static string 걼걮() { return ll.cache[146] ?? ll.Decode(146, 2774, 5); }
        public static string 걼겵() { return ll.cache[147] ?? ll.Decode(147, 2779, 6); }
        public static string 걼걥() { return ll.cache[148] ?? ll.Decode(148, 2785, 6); }
        public static string 걼갾() { return ll.cache[149] ?? ll.Decode(149, 2791, 7); }
        public static string 걼걎() { return ll.cache[150] ?? ll.Decode(150, 2798, 7); }
        public static string 걼걌() { return ll.cache[151] ?? ll.Decode(151, 2805, 7); }
        public static string 걼겺() { return ll.cache[152] ?? ll.Decode(152, 2812, 7); }
        public static string 걼걪() { return ll.cache[153] ?? ll.Decode(153, 2819, 7); }
        public static string 걼걭() { return ll.cache[154] ?? ll.Decode(154, 2826, 6); }
        public static string 걼걹() { return ll.cache[155] ?? ll.Decode(155, 2832, 7); }
        public static string 걼겂() { return ll.cache[156] ?? ll.Decode(156, 2839, 7); }
        public static string 걼게() { return ll.cache[157] ?? ll.Decode(157, 2846, 8); }
        public static string 걼걵() { return ll.cache[158] ?? ll.Decode(158, 2854, 8); }
        public static string 걼겲() { return ll.cache[159] ?? ll.Decode(159, 2862, 8); }
        public static string 걼걾() { return ll.cache[160] ?? ll.Decode(160, 2870, 9); }
        public static string 걼걡() { return ll.cache[161] ?? ll.Decode(161, 2879, 10); }
        public static string 걼걯() { return ll.cache[162] ?? ll.Decode(162, 2889, 4); }
        public static string 걼겚() { return ll.cache[163] ?? ll.Decode(163, 2893, 4); }
        public static string 걼겥() { return ll.cache[164] ?? ll.Decode(164, 2897, 6); }
        public static string 걼겗() { return ll.cache[165] ?? ll.Decode(165, 2903, 8); }
        public static string 걼겊() { return ll.cache[166] ?? ll.Decode(166, 2911, 5); }
        public static string 걼걕() { return ll.cache[167] ?? ll.Decode(167, 2916, 16); }
        public static string 걼걫() { return ll.cache[168] ?? ll.Decode(168, 2932, 4); }
        /// <summary>
        /// This slice of 165 bytes covers bytes 2936 to 3100; the next entry starts at 3101.
        /// </summary>
        public static string 걼겦() { return ll.cache[169] ?? ll.Decode(169, 2936, 165); }
        public static string 걼걁() { return ll.cache[170] ?? ll.Decode(170, 3101, 12); }
        public static string 걼견() { return ll.cache[171] ?? ll.Decode(171, 3113, 11); }
        public static string 걼걒() { return ll.cache[172] ?? ll.Decode(172, 3124, 5); }
        public static string 걼걔() { return ll.cache[173] ?? ll.Decode(173, 3129, 17); }
        public static string 걼걑() { return ll.cache[174] ?? ll.Decode(174, 3146, 20); }
        public static string 걼겖() { return ll.cache[175] ?? ll.Decode(175, 3166, 14); }
        public static string 걼걿() { return ll.cache[176] ?? ll.Decode(176, 3180, 16); }
        public static string 걼걷() { return ll.cache[177] ?? ll.Decode(177, 3196, 14); }
        public static string 걼걓() { return ll.cache[178] ?? ll.Decode(178, 3210, 15); }
        public static string 걼걻() { return ll.cache[179] ?? ll.Decode(179, 3225, 9); }
        public static string 걼겈() { return ll.cache[180] ?? ll.Decode(180, 3234, 15); }
        public static string 걼걇() { return ll.cache[181] ?? ll.Decode(181, 3249, 27); }
        public static string 걼검() { return ll.cache[182] ?? ll.Decode(182, 3276, 7); }
        public static string 걼걋() { return ll.cache[183] ?? ll.Decode(183, 3283, 16); }
        public static string 걼겫() { return ll.cache[184] ?? ll.Decode(184, 3299, 17); }
        public static string 걼걠() { return ll.cache[185] ?? ll.Decode(185, 3316, 34); }
        public static string 걼걧() { return ll.cache[186] ?? ll.Decode(186, 3350, 11); }
        public static string 걼것() { return ll.cache[187] ?? ll.Decode(187, 3361, 9); }
        public static string 걼겳() { return ll.cache[188] ?? ll.Decode(188, 3370, 26); }
        public static string 걼겶() { return ll.cache[189] ?? ll.Decode(189, 3396, 15); }
        /// <summary>
        /// This slice covers bytes 3411 to 3600 (3411 + 190 = 3601).
        /// </summary>
        public static string 걼겠() { return ll.cache[190] ?? ll.Decode(190, 3411, 190); }
        public static string 걼겓() { return ll.cache[191] ?? ll.Decode(191, 3601, 8); }
        public static string 걼겢() { return ll.cache[192] ?? ll.Decode(192, 3609, 22); }
        public static string 걼걽() { return ll.cache[193] ?? ll.Decode(193, 3631, 14); }
        public static string 걼걍() { return ll.cache[194] ?? ll.Decode(194, 3645, 12); }
        public static string 걼걆() { return ll.cache[195] ?? ll.Decode(195, 3657, 12); }
        public static string 걼겉() { return ll.cache[196] ?? ll.Decode(196, 3669, 11); }
        public static string 걼겮() { return ll.cache[197] ?? ll.Decode(197, 3680, 12); }
        public static string 걼걶() { return ll.cache[198] ?? ll.Decode(198, 3692, 11); }
        public static string 걼걚() { return ll.cache[199] ?? ll.Decode(199, 3703, 14); }
        public static string 걼걲() { return ll.cache[200] ?? ll.Decode(200, 3717, 10); }
        /// <summary>
        /// This slice covers bytes 3727 to 3895, since 3727 + 169 = 3896.
        /// </summary>
        public static string 걼겝() { return ll.cache[201] ?? ll.Decode(201, 3727, 169); }
        public static string 걼걀() { return ll.cache[202] ?? ll.Decode(202, 3896, 11); }
        public static string 걼걈() { return ll.cache[203] ?? ll.Decode(203, 3907, 9); }
        public static string 걼걖() { return ll.cache[204] ?? ll.Decode(204, 3916, 10); }
        public static string 걼걗() { return ll.cache[205] ?? ll.Decode(205, 3926, 14); }
        public static string 걼겭() { return ll.cache[206] ?? ll.Decode(206, 3940, 13); }
        public static string 걼갽() { return ll.cache[207] ?? ll.Decode(207, 3953, 13); }
        public static string 걼겎() { return ll.cache[208] ?? ll.Decode(208, 3966, 10); }
        public static string 걼겁() { return ll.cache[209] ?? ll.Decode(209, 3976, 17); }
        public static string 걼겏() { return ll.cache[210] ?? ll.Decode(210, 3993, 11); }
        public static string 걼겤() { return ll.cache[211] ?? ll.Decode(211, 4004, 3); }
        public static string 걼걦() { return ll.cache[212] ?? ll.Decode(212, 4007, 9); }
        /// <summary>
        /// This slice covers bytes 4016 to 4213, and the next entry starts at 4016 + 198 = 4214.
        /// </summary>
        public static string 걼격() { return ll.cache[213] ?? ll.Decode(213, 4016, 198); }
        public static string 걼걛() { return ll.cache[214] ?? ll.Decode(214, 4214, 16); }
        public static string 걼걅() { return ll.cache[215] ?? ll.Decode(215, 4230, 5); }
        public static string 걼겑() { return ll.cache[216] ?? ll.Decode(216, 4235, 6); }
        public static string 걼갿() { return ll.cache[217] ?? ll.Decode(217, 4241, 3); }
        /// <summary>
        /// This entry and the next hold 207 and 198 bytes back to back: 4244 + 207 = 4451, and 4451
        /// + 198 = 4649.
        /// </summary>
        public static string 걼걐() { return ll.cache[218] ?? ll.Decode(218, 4244, 207); }
        public static string 걼겟() { return ll.cache[219] ?? ll.Decode(219, 4451, 198); }
        public static string 걼겼() { return ll.cache[220] ?? ll.Decode(220, 4649, 8); }
        /// <summary>
        /// This slice covers bytes 4657 to 4864 (4657 + 208 = 4865).
        /// </summary>
        public static string 걼걣() { return ll.cache[221] ?? ll.Decode(221, 4657, 208); }
        public static string 걼걂() { return ll.cache[222] ?? ll.Decode(222, 4865, 15); }
        public static string 걼겧() { return ll.cache[223] ?? ll.Decode(223, 4880, 17); }
        public static string 걼겸() { return ll.cache[224] ?? ll.Decode(224, 4897, 6); }
        public static string 걼겴() { return ll.cache[225] ?? ll.Decode(225, 4903, 13); }
        public static string 걼겷() { return ll.cache[226] ?? ll.Decode(226, 4916, 15); }
        /// <summary>
        /// At 233 bytes this is the longest slice among these accessors. It covers bytes 4931 to
        /// 5163, and the next entry starts at 5164.
        /// </summary>
        public static string 걼겄() { return ll.cache[227] ?? ll.Decode(227, 4931, 233); }
        public static string 걼걱() { return ll.cache[228] ?? ll.Decode(228, 5164, 10); }
        public static string 걼걙() { return ll.cache[229] ?? ll.Decode(229, 5174, 19); }
        public static string 걼겘() { return ll.cache[230] ?? ll.Decode(230, 5193, 20); }
        public static string 걼걟() { return ll.cache[231] ?? ll.Decode(231, 5213, 22); }
        public static string 걼걘() { return ll.cache[232] ?? ll.Decode(232, 5235, 20); }
        public static string 걼겞() { return ll.cache[233] ?? ll.Decode(233, 5255, 22); }
        public static string 걼겡() { return ll.cache[234] ?? ll.Decode(234, 5277, 23); }
        /// <summary>
        /// This slice covers bytes 5300 to 5511 (5300 + 212 = 5512).
        /// </summary>
        public static string 걼걸() { return ll.cache[235] ?? ll.Decode(235, 5300, 212); }
        public static string 걼걜() { return ll.cache[236] ?? ll.Decode(236, 5512, 21); }
        public static string 걼걊() { return ll.cache[237] ?? ll.Decode(237, 5533, 49); }
        public static string 걼결() { return ll.cache[238] ?? ll.Decode(238, 5582, 6); }
        /// <summary>
        /// This slice covers bytes 5588 to 5788, since 5588 + 201 = 5789.
        /// </summary>
        public static string 걼겔() { return ll.cache[239] ?? ll.Decode(239, 5588, 201); }
        public static string 걼걏() { return ll.cache[240] ?? ll.Decode(240, 5789, 10); }
        public static string 걼겆() { return ll.cache[241] ?? ll.Decode(241, 5799, 11); }
        public static string 걼겻() { return ll.cache[242] ?? ll.Decode(242, 5810, 5); }
        public static string 걼걝() { return ll.cache[243] ?? ll.Decode(243, 5815, 10); }
        public static string 걼걃() { return ll.cache[244] ?? ll.Decode(244, 5825, 8); }
        public static string 걼겜() { return ll.cache[245] ?? ll.Decode(245, 5833, 13); }
        public static string 걼겪() { return ll.cache[246] ?? ll.Decode(246, 5846, 11); }
        public static string 걼겯() { return ll.cache[247] ?? ll.Decode(247, 5857, 11); }
        public static string 걼겐() { return ll.cache[248] ?? ll.Decode(248, 5868, 10); }
        public static string 걼겙() { return ll.cache[249] ?? ll.Decode(249, 5878, 14); }
        public static string 걼거() { return ll.cache[250] ?? ll.Decode(250, 5892, 13); }
        public static string 걼걞() { return ll.cache[251] ?? ll.Decode(251, 5905, 15); }
        public static string 걼겣() { return ll.cache[252] ?? ll.Decode(252, 5920, 13); }
        public static string 걼걄() { return ll.cache[253] ?? ll.Decode(253, 5933, 5); }
        public static string 걼걨() { return ll.cache[254] ?? ll.Decode(254, 5938, 11); }
        public static string 걼겒() { return ll.cache[255] ?? ll.Decode(255, 5949, 8); }
        /// <summary>
        /// Slot 256 begins at byte 5957, where slot 255 ended (5949 + 8 = 5957). The pattern of a
        /// slot test followed by a Decode with the same number continues unchanged.
        /// </summary>
        public static string 걤겅() { return ll.cache[256] ?? ll.Decode(256, 5957, 14); }
        public static string 걤걼() { return ll.cache[257] ?? ll.Decode(257, 5971, 9); }
        public static string 걤걤() { return ll.cache[258] ?? ll.Decode(258, 5980, 15); }
        public static string 걤겱() { return ll.cache[259] ?? ll.Decode(259, 5995, 9); }
        public static string 걤걩() { return ll.cache[260] ?? ll.Decode(260, 6004, 15); }
        public static string 걤걺() { return ll.cache[261] ?? ll.Decode(261, 6019, 16); }
        public static string 걤겹() { return ll.cache[262] ?? ll.Decode(262, 6035, 22); }
        public static string 걤걉() { return ll.cache[263] ?? ll.Decode(263, 6057, 12); }
        public static string 걤겇() { return ll.cache[264] ?? ll.Decode(264, 6069, 16); }
        public static string 걤건() { return ll.cache[265] ?? ll.Decode(265, 6085, 17); }
        public static string 걤겛() { return ll.cache[266] ?? ll.Decode(266, 6102, 18); }
        public static string 걤겕() { return ll.cache[267] ?? ll.Decode(267, 6120, 20); }
        public static string 걤걳() { return ll.cache[268] ?? ll.Decode(268, 6140, 12); }
        public static string 걤겋() { return ll.cache[269] ?? ll.Decode(269, 6152, 15); }
        public static string 걤걢() { return ll.cache[270] ?? ll.Decode(270, 6167, 16); }
        public static string 걤겍() { return ll.cache[271] ?? ll.Decode(271, 6183, 19); }
        public static string 걤겨() { return ll.cache[272] ?? ll.Decode(272, 6202, 17); }
        public static string 걤걬() { return ll.cache[273] ?? ll.Decode(273, 6219, 20); }
        public static string 걤걮() { return ll.cache[274] ?? ll.Decode(274, 6239, 13); }
        public static string 걤겵() { return ll.cache[275] ?? ll.Decode(275, 6252, 14); }
        public static string 걤걥() { return ll.cache[276] ?? ll.Decode(276, 6266, 14); }
        public static string 걤갾() { return ll.cache[277] ?? ll.Decode(277, 6280, 6); }
        public static string 걤걎() { return ll.cache[278] ?? ll.Decode(278, 6286, 17); }
        public static string 걤걌() { return ll.cache[279] ?? ll.Decode(279, 6303, 9); }
        public static string 걤겺() { return ll.cache[280] ?? ll.Decode(280, 6312, 11); }
        public static string 걤걪() { return ll.cache[281] ?? ll.Decode(281, 6323, 8); }
        /// <summary>
        /// This slice covers bytes 6331 to 6514, since 6331 + 184 = 6515.
        /// </summary>
        public static string 걤걭() { return ll.cache[282] ?? ll.Decode(282, 6331, 184); }
        public static string 걤걹() { return ll.cache[283] ?? ll.Decode(283, 6515, 4); }
        public static string 걤겂() { return ll.cache[284] ?? ll.Decode(284, 6519, 5); }
        public static string 걤게() { return ll.cache[285] ?? ll.Decode(285, 6524, 8); }
        public static string 걤걵() { return ll.cache[286] ?? ll.Decode(286, 6532, 8); }
        public static string 걤겲() { return ll.cache[287] ?? ll.Decode(287, 6540, 9); }
        public static string 걤걾() { return ll.cache[288] ?? ll.Decode(288, 6549, 8); }
        public static string 걤걡() { return ll.cache[289] ?? ll.Decode(289, 6557, 8); }
        public static string 걤걯() { return ll.cache[290] ?? ll.Decode(290, 6565, 12); }
        public static string 걤겚() { return ll.cache[291] ?? ll.Decode(291, 6577, 5); }
        public static string 걤겥() { return ll.cache[292] ?? ll.Decode(292, 6582, 6); }
        public static string 걤겗() { return ll.cache[293] ?? ll.Decode(293, 6588, 12); }
        public static string 걤겊() { return ll.cache[294] ?? ll.Decode(294, 6600, 12); }
        public static string 걤걕() { return ll.cache[295] ?? ll.Decode(295, 6612, 18); }
        /// <summary>
        /// This slice covers bytes 6630 to 6796 (6630 + 167 = 6797).
        /// </summary>
        public static string 걤걫() { return ll.cache[296] ?? ll.Decode(296, 6630, 167); }
        public static string 걤겦() { return ll.cache[297] ?? ll.Decode(297, 6797, 14); }
        public static string 걤걁() { return ll.cache[298] ?? ll.Decode(298, 6811, 13); }
        public static string 걤견() { return ll.cache[299] ?? ll.Decode(299, 6824, 6); }
        public static string 걤걒() { return ll.cache[300] ?? ll.Decode(300, 6830, 18); }
        public static string 걤걔() { return ll.cache[301] ?? ll.Decode(301, 6848, 12); }
        public static string 걤걑() { return ll.cache[302] ?? ll.Decode(302, 6860, 17); }
        public static string 걤겖() { return ll.cache[303] ?? ll.Decode(303, 6877, 15); }
        public static string 걤걿() { return ll.cache[304] ?? ll.Decode(304, 6892, 61); }
        public static string 걤걷() { return ll.cache[305] ?? ll.Decode(305, 6953, 10); }
        public static string 걤걓() { return ll.cache[306] ?? ll.Decode(306, 6963, 7); }
        /// <summary>
        /// This and the next four entries are two-byte slices laid back to back at offsets 6970,
        /// 6972, 6974, 6976 and 6978. They end at byte 6979, and the next entry starts at 6980.
        /// </summary>
        public static string 걤걻() { return ll.cache[307] ?? ll.Decode(307, 6970, 2); }
        public static string 걤겈() { return ll.cache[308] ?? ll.Decode(308, 6972, 2); }
        public static string 걤걇() { return ll.cache[309] ?? ll.Decode(309, 6974, 2); }
        public static string 걤검() { return ll.cache[310] ?? ll.Decode(310, 6976, 2); }
        public static string 걤걋() { return ll.cache[311] ?? ll.Decode(311, 6978, 2); }
        public static string 걤겫() { return ll.cache[312] ?? ll.Decode(312, 6980, 12); }
        public static string 걤걠() { return ll.cache[313] ?? ll.Decode(313, 6992, 17); }
        public static string 걤걧() { return ll.cache[314] ?? ll.Decode(314, 7009, 10); }
        public static string 걤것() { return ll.cache[315] ?? ll.Decode(315, 7019, 2); }
        public static string 걤겳() { return ll.cache[316] ?? ll.Decode(316, 7021, 4); }
        public static string 걤겶() { return ll.cache[317] ?? ll.Decode(317, 7025, 6); }
        public static string 걤겠() { return ll.cache[318] ?? ll.Decode(318, 7031, 12); }
        public static string 걤겓() { return ll.cache[319] ?? ll.Decode(319, 7043, 9); }
        public static string 걤겢() { return ll.cache[320] ?? ll.Decode(320, 7052, 8); }
        public static string 걤걽() { return ll.cache[321] ?? ll.Decode(321, 7060, 6); }
        public static string 걤걍() { return ll.cache[322] ?? ll.Decode(322, 7066, 7); }
        public static string 걤걆() { return ll.cache[323] ?? ll.Decode(323, 7073, 7); }
        public static string 걤겉() { return ll.cache[324] ?? ll.Decode(324, 7080, 6); }
        /// <summary>
        /// Four single-byte slices follow one another at offsets 7086, 7087, 7088 and 7089. Each
        /// decodes to one character, and the next entry starts at 7090.
        /// </summary>
        public static string 걤겮() { return ll.cache[325] ?? ll.Decode(325, 7086, 1); }
        public static string 걤걶() { return ll.cache[326] ?? ll.Decode(326, 7087, 1); }
        public static string 걤걚() { return ll.cache[327] ?? ll.Decode(327, 7088, 1); }
        public static string 걤걲() { return ll.cache[328] ?? ll.Decode(328, 7089, 1); }
        public static string 걤겝() { return ll.cache[329] ?? ll.Decode(329, 7090, 49); }
        public static string 걤걀() { return ll.cache[330] ?? ll.Decode(330, 7139, 51); }
        public static string 걤걈() { return ll.cache[331] ?? ll.Decode(331, 7190, 46); }
        /// <summary>
        /// This slice covers bytes 7236 to 7426, since 7236 + 191 = 7427.
        /// </summary>
        public static string 걤걖() { return ll.cache[332] ?? ll.Decode(332, 7236, 191); }
        public static string 걤걗() { return ll.cache[333] ?? ll.Decode(333, 7427, 48); }
        public static string 걤겭() { return ll.cache[334] ?? ll.Decode(334, 7475, 47); }
        public static string 걤갽() { return ll.cache[335] ?? ll.Decode(335, 7522, 45); }
        public static string 걤겎() { return ll.cache[336] ?? ll.Decode(336, 7567, 1); }
        public static string 걤겁() { return ll.cache[337] ?? ll.Decode(337, 7568, 52); }
        /// <summary>
        /// This slice covers bytes 7620 to 7794; the following single-byte entry sits at 7620 + 175
        /// = 7795.
        /// </summary>
        public static string 걤겏() { return ll.cache[338] ?? ll.Decode(338, 7620, 175); }
        public static string 걤겤() { return ll.cache[339] ?? ll.Decode(339, 7795, 19); }
        public static string 걤걦() { return ll.cache[340] ?? ll.Decode(340, 7814, 1); }
        public static string 걤격() { return ll.cache[341] ?? ll.Decode(341, 7815, 6); }
        /// <summary>
        /// This slice covers bytes 7821 to 7991 (7821 + 171 = 7992).
        /// </summary>
        public static string 걤걛() { return ll.cache[342] ?? ll.Decode(342, 7821, 171); }
        public static string 걤걅() { return ll.cache[343] ?? ll.Decode(343, 7992, 4); }
        public static string 걤겑() { return ll.cache[344] ?? ll.Decode(344, 7996, 13); }
        public static string 걤갿() { return ll.cache[345] ?? ll.Decode(345, 8009, 15); }
        public static string 걤걐() { return ll.cache[346] ?? ll.Decode(346, 8024, 17); }
        public static string 걤겟() { return ll.cache[347] ?? ll.Decode(347, 8041, 17); }
        public static string 걤겼() { return ll.cache[348] ?? ll.Decode(348, 8058, 14); }
        public static string 걤걣() { return ll.cache[349] ?? ll.Decode(349, 8072, 17); }
        public static string 걤걂() { return ll.cache[350] ?? ll.Decode(350, 8089, 12); }
        /// <summary>
        /// This slice covers bytes 8101 to 8114. The entry after it begins at 8101 + 14 = 8115.
        /// </summary>
        public static string 걤겧() { return ll.cache[351] ?? ll.Decode(351, 8101, 14); }
        /// <summary>
        /// The last entry of this piece ends at byte 8115 + 12 = 8127; the entries of ll.2.cs go on
        /// from there, up to byte 20367 and index 1372. Data must therefore hold at least 20367
        /// bytes, and cache at least 1373 slots (indices 0 to 1372). Adding an entry means growing
        /// both, and the new entry should start at 20367 to keep the ranges contiguous.
        /// </summary>
        public static string 걤겸() { return ll.cache[352] ?? ll.Decode(352, 8115, 12); }

        /// <summary>
        /// Shared source bytes for every slice, addressed by byte offset rather than by character
        /// position. It must be long enough to cover offset + length of every accessor that is
        /// called. Bytes changed after a slot has been filled do not alter the string already
        /// stored in that slot. It is null until assigned, and any decode attempted before then
        /// throws.
        /// </summary>
        internal static byte[] data;

        /// <summary>
        /// Holds one slot per accessor number; a null slot means that entry has not yet been
        /// decoded. It must be assigned before any accessor runs, because reading a slot through a
        /// null array throws NullReferenceException before Decode is reached. Setting a slot back
        /// to null makes the next call decode that slice again.
        /// </summary>
        internal static string[] cache;
    }
}
