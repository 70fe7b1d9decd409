<?xml version="1.0" encoding="utf-8"?>
<!--
	Complete report: a text the report chose, as one paragraph.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/SubstitutionText">
		<p><xsl:value-of select="ReportText" /></p>
	</xsl:template>
</xsl:stylesheet>
