namespace Ixrivan.Engine.Services.Localization
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// European is zero, so an unset LanguageType defaults to European.
        /// </summary>
        European,
        Asian
    }

    /// <summary>
    /// 语言代码
    /// 参考:http://msdn.microsoft.com/en-us/library/ms533052(v=vs.85).aspx#languageCodes
    /// </summary>
    public enum Locale
    {
        /// <summary>
        /// auto is member zero, so a default Locale means automatic selection; inserting members
        /// shifts the numeric values of all that follow.
        /// </summary>
        auto,  //自动

        //european
        en,    //英语
        fr,    //法语
        ptBR,  //巴西的葡萄牙语
        zhHans,//简体中文
        zhHant,//繁体中文
        de,    //德语
        it,    //意大利语
        pl,    //菠兰语
        pt,    //葡萄牙语
        ru,    //俄语
        es,    //西班牙语

        //asian
        ko,    //韩语
        esCO,  //哥伦比亚的西班牙语
        ja,    //日语

        /// <summary>
        /// English names used by the menus, each the same value as its code above.
        /// </summary>
        Auto = auto,
        English = en,
        French = fr,
        German = de,
        Italian = it,
        Polish = pl,
        Russian = ru,
        Korean = ko,
        Japanese = ja,
        Spanish = es,
        Spain = es,
        SpanishCO = esCO,
        LatinAmerica = esCO,
        PtBr = ptBR,
        Brazilian = ptBR,
        PtPt = pt,
        Portuguese = pt,
        Chinese = zhHans,
        CnSimp = zhHans,
        ChineseT = zhHant,
        CnTrad = zhHant
    }
}
