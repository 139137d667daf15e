<?xml version="1.0" encoding="utf-8"?>
<!-- The built-in view of a history XML export (XmlExporterRuntime: root with head, data/point/pen and footer):
     the headlines, then one table row per point with its time and each pen's value. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/root">
    <html>
      <body>
        <xsl:apply-templates select="head" />
        <xsl:for-each select="data">
          <table border="1">
            <tr>
              <th>Time</th>
              <xsl:for-each select="point[1]/pen">
                <th><xsl:value-of select="@name" /></th>
              </xsl:for-each>
            </tr>
            <xsl:for-each select="point">
              <tr>
                <td><xsl:value-of select="@time" /></td>
                <xsl:for-each select="pen">
                  <td><xsl:value-of select="." /></td>
                </xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
        <xsl:apply-templates select="footer" />
      </body>
    </html>
  </xsl:template>
  <xsl:template match="head|footer">
    <table>
      <xsl:for-each select="*">
        <tr>
          <td><xsl:value-of select="name()" /></td>
          <td><xsl:value-of select="." /></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
