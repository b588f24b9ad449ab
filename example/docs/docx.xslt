<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main"
    xmlns:v="urn:schemas-microsoft-com:vml"
    xmlns:r="http://schemas.openxmlformats.org/officeDocument/2006/relationships">
  <xsl:output method="html" />
  <xsl:template match="/">
    <div class="docx">
      <xsl:apply-templates select="w:document/w:body/w:p" />
    </div>
  </xsl:template>
  <xsl:template match="w:p">
    <p><xsl:value-of select="w:r/w:t" /><xsl:apply-templates select="w:r/w:pict" /></p>
  </xsl:template>
  <xsl:template match="w:pict">
    <img><xsl:attribute name="src"></xsl:attribute></img>
  </xsl:template>
</xsl:stylesheet>
