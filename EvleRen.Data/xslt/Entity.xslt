<?xml version="1.0" encoding="utf-8"?>
<!-- 实体类模板:由实体XML生成C#类,根节点的namespace和fullname属性由EntityCtl.GetSourceCode给出 -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" />
  <xsl:template match="EntityDefinition">
    <xsl:text>using System;&#10;&#10;namespace </xsl:text>
    <xsl:value-of select="@namespace" />
    <xsl:text>&#10;{&#10;    /// &lt;summary&gt;&#10;    /// </xsl:text>
    <xsl:value-of select="@fullname" />
    <xsl:text>&#10;    /// &lt;/summary&gt;&#10;    public class </xsl:text>
    <xsl:value-of select="EntityTypeName" />
    <xsl:text>&#10;    {&#10;</xsl:text>
    <xsl:for-each select="TableDefinition/TableMember/Fields/Field">
      <xsl:text>        public </xsl:text>
      <xsl:value-of select="CSType" />
      <xsl:text> </xsl:text>
      <xsl:value-of select="Name" />
      <xsl:text> { get; set; }&#10;</xsl:text>
    </xsl:for-each>
    <xsl:text>    }&#10;}&#10;</xsl:text>
  </xsl:template>
</xsl:stylesheet>
