namespace j
{
    internal partial class ll
    {
        /// <summary>Accessors that ll.cs itself holds (indexes 0 to 352).</summary>
        private const int OwnCount = 353;

        /// <summary>
        /// The entries of ll.cs are blanks as long as their ranges, so two entries of one length were
        /// one string, and a caller that keys two things by two of them keeps only the last (the colour
        /// field hands its picker the callback and the position under 걼겓 and 겵, both eight long).
        /// Each is given its own blank in its cache slot instead: five of the spaces U+2002 to U+200A
        /// that spell its index in base nine, a length that no other entry has.
        /// </summary>
        private static void SetDistinctBlanks()
        {
            for (int index = 0; index < ll.OwnCount; index++)
            {
                var blank = new char[5];
                for (int place = blank.Length - 1, number = index; place >= 0; place--, number /= 9)
                    blank[place] = (char)(0x2002 + number % 9);
                ll.cache[index] = new string(blank);
            }
        }
    }
}
