/*
 * Attaches a converter Type to a property, so code that reads the attribute through reflection can
 * find which converter class handles that property. Only properties can carry it, and it can be
 * read but not changed after construction.
 */
using System;

namespace Quarovan.WPFLib.Common
{
    /*****************************************************************
     * <Summary>
     * プロパティ用のコンバーター属性
     * プロパティにつけることでプロパティで利用されるコンバータを制定する
     * </Summary>
     *****************************************************************/
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ConverterAttribute : Attribute
    {
        /*****************************************************************
         * <Function>
         * <Summary>
         * コンストラクタ
         * </Summary>
         * <param name="converter">利用されるコンバーターの型</param>
         * </Function>
         *****************************************************************/
        public ConverterAttribute(Type converter)
        {
            // Stored exactly as passed; neither null nor the type's interfaces are checked here.
            Converter = converter;
        }
        /*****************************************************************
         * <Property>
         * <Summary>
         * 属性先のプロパティで使われるコンバーター
         * </Summary>
         * </Property>
         *****************************************************************/
        public Type Converter { get; private set; }
    }
}
